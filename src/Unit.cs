using System;

namespace IXRANEX.Managed
{
    /// <summary>
    /// A unit system: force, length, mass, time and temperature units. Power (F·L/T) and
    /// work/energy (F·L) are derived; angle is always radian.
    /// </summary>
    [Serializable]
    public class Unit : IDisposable
    {
        private string m_strForce;
        private string m_strLength;
        private string m_strMass;
        private string m_strTime;
        private string m_strTemperature;

        // SI value of one unit of each quantity.
        private double m_dForce;
        private double m_dLength;
        private double m_dMass;
        private double m_dTime;
        private double m_dTemperature;

        /// <summary>SI: N, m, kg, s, K (so power W and work J).</summary>
        public Unit()
            : this("N", "m", "kg", "s", "K")
        {
        }

        /// <summary>
        /// Force "N", "kN", "mN", "kgf"; length "m", "cm", "mm", "km"; mass "kg", "g", "t";
        /// time "s", "ms", "min", "h"; temperature "K", "C" (Celsius).
        /// </summary>
        public Unit(string strForce, string strLength, string strMass, string strTime, string strTemperature)
        {
            Force = strForce;
            Length = strLength;
            Mass = strMass;
            Time = strTime;
            Temperature = strTemperature;
        }

        // The unit names, as the constructor takes them; the XML form of a unit.

        public string Force
        {
            get { return m_strForce; }
            set { m_dForce = Lookup(m_strForce = value, new[] { "N", "kN", "mN", "kgf" }, new[] { 1.0, 1e3, 1e-3, 9.80665 }); }
        }

        public string Length
        {
            get { return m_strLength; }
            set { m_dLength = Lookup(m_strLength = value, new[] { "m", "cm", "mm", "km" }, new[] { 1.0, 1e-2, 1e-3, 1e3 }); }
        }

        public string Mass
        {
            get { return m_strMass; }
            set { m_dMass = Lookup(m_strMass = value, new[] { "kg", "g", "t" }, new[] { 1.0, 1e-3, 1e3 }); }
        }

        public string Time
        {
            get { return m_strTime; }
            set { m_dTime = Lookup(m_strTime = value, new[] { "s", "ms", "min", "h" }, new[] { 1.0, 1e-3, 60.0, 3600.0 }); }
        }

        public string Temperature
        {
            get { return m_strTemperature; }
            set { m_dTemperature = Lookup(m_strTemperature = value, new[] { "K", "C" }, new[] { 1.0, 1.0 }); }
        }

        /// <summary>Kelvin value of zero in this temperature unit (273.15 for Celsius).</summary>
        internal double TemperatureOffset
        {
            get { return m_strTemperature == "C" ? 273.15 : 0.0; }
        }

        /// <summary>A new Unit with the same units.</summary>
        public Unit Clone()
        {
            return new Unit(m_strForce, m_strLength, m_strMass, m_strTime, m_strTemperature);
        }

        /// <summary>Nothing to release.</summary>
        public void Dispose()
        {
        }

        /// <summary>SI value of one unit of the quantity symbol F, L, M, T, K, P, W or A.</summary>
        internal double Scale(char chSymbol)
        {
            switch (chSymbol)
            {
                case 'F': return m_dForce;
                case 'L': return m_dLength;
                case 'M': return m_dMass;
                case 'T': return m_dTime;
                case 'K': return m_dTemperature;
                case 'P': return m_dForce * m_dLength / m_dTime;
                case 'W': return m_dForce * m_dLength;
                case 'A': return 1.0;
                default: throw new ArgumentException("Unknown dimension symbol '" + chSymbol + "'.");
            }
        }

        private static double Lookup(string strName, string[] arNames, double[] arScales)
        {
            int i = System.Array.IndexOf(arNames, strName);
            if (i < 0)
                throw new ArgumentException("Unknown unit '" + strName + "'.");
            return arScales[i];
        }

        /// <summary>
        /// Conversion factors from one unit system to another.
        /// </summary>
        [Serializable]
        public class ConvertFactor : IDisposable
        {
            private readonly Unit m_unitFrom;
            private readonly Unit m_unitTo;

            public ConvertFactor(Unit unitFrom, Unit unitTo)
            {
                m_unitFrom = unitFrom.Clone();
                m_unitTo = unitTo.Clone();
            }

            /// <summary>
            /// How many "to" units one "from" unit of the dimension is. Symbols F, L, M, T, K, P, W, A,
            /// each with an optional integer exponent "^n"; every symbol after "/" is in the
            /// denominator ("P/LK" = P/(L·K)); "1" may stand as numerator ("1/K").
            /// Temperature is an interval here (scale only).
            /// </summary>
            public double this[string strDimension]
            {
                get
                {
                    // Numerator and denominator are multiplied up separately and divided once,
                    // which keeps round factors exact (1e-6, 1e-12).
                    double dNumerator = 1.0, dDenominator = 1.0;
                    bool bDenominator = false;
                    int i = 0;
                    while (i < strDimension.Length)
                    {
                        char ch = strDimension[i++];
                        if (ch == ' ' || ch == '1')
                            continue;
                        if (ch == '/')
                        {
                            bDenominator = true;
                            continue;
                        }

                        double dFactor = m_unitFrom.Scale(ch) / m_unitTo.Scale(ch);
                        int nExponent = 1;
                        if (i < strDimension.Length && strDimension[i] == '^')
                        {
                            int nStart = ++i;
                            if (i < strDimension.Length && strDimension[i] == '-')
                                i++;
                            while (i < strDimension.Length && char.IsDigit(strDimension[i]))
                                i++;
                            nExponent = int.Parse(strDimension.Substring(nStart, i - nStart));
                        }
                        if (bDenominator)
                            nExponent = -nExponent;
                        for (int n = 0; n < Math.Abs(nExponent); n++)
                        {
                            if (nExponent > 0)
                                dNumerator *= dFactor;
                            else
                                dDenominator *= dFactor;
                        }
                    }
                    return dNumerator / dDenominator;
                }
            }

            /// <summary>
            /// Converts a value. For "K" it is an absolute temperature (offset included, e.g.
            /// 27 °C → 300.15 K); any other dimension is only scaled.
            /// </summary>
            public double CalculateShiftingUnit(string strDimension, double dValue)
            {
                if (strDimension != "K")
                    return dValue * this[strDimension];
                double dKelvin = dValue * m_unitFrom.Scale('K') + m_unitFrom.TemperatureOffset;
                return (dKelvin - m_unitTo.TemperatureOffset) / m_unitTo.Scale('K');
            }

            /// <summary>Nothing to release.</summary>
            public void Dispose()
            {
            }
        }
    }
}
