using System;

namespace IXRANEX.Managed
{
    /// <summary>
    /// Three components X, Y, Z. Row-vector convention: p_global = p_local * R + t.
    /// </summary>
    [Serializable]
    public class VectorBase
    {
        /// <summary>Relative/absolute tolerance used by == and !=.</summary>
        internal const double Tolerance = 1e-9;

        private double m_dX;
        private double m_dY;
        private double m_dZ;

        protected VectorBase()
        {
        }

        protected VectorBase(double x, double y, double z)
        {
            m_dX = x;
            m_dY = y;
            m_dZ = z;
        }

        public virtual double X
        {
            get { return m_dX; }
            set { m_dX = value; }
        }

        public virtual double Y
        {
            get { return m_dY; }
            set { m_dY = value; }
        }

        public virtual double Z
        {
            get { return m_dZ; }
            set { m_dZ = value; }
        }

        /// <summary>Component by axis; Origin is not a component.</summary>
        public double this[Coordinate c]
        {
            get
            {
                switch (c)
                {
                    case Coordinate.X: return X;
                    case Coordinate.Y: return Y;
                    case Coordinate.Z: return Z;
                    default: throw new ArgumentOutOfRangeException("c");
                }
            }
        }

        public static VectorBase operator *(VectorBase v, double d)
        {
            return new Vector(v.X * d, v.Y * d, v.Z * d);
        }

        /// <summary>Rotation, row vector: v * R.</summary>
        public static VectorBase operator *(VectorBase v, OMatrix m)
        {
            double[] r = m.m_arr;
            return new Vector(
                v.X * r[0] + v.Y * r[3] + v.Z * r[6],
                v.X * r[1] + v.Y * r[4] + v.Z * r[7],
                v.X * r[2] + v.Y * r[5] + v.Z * r[8]);
        }

        /// <summary>Point transform: v * R + t.</summary>
        public static VectorBase operator *(VectorBase v, TMatrix m)
        {
            double[] r = m.m_arr;
            return new Vector(
                v.X * r[0] + v.Y * r[3] + v.Z * r[6] + r[9],
                v.X * r[1] + v.Y * r[4] + v.Z * r[7] + r[10],
                v.X * r[2] + v.Y * r[5] + v.Z * r[8] + r[11]);
        }

        public static VectorBase operator +(VectorBase a, VectorBase b)
        {
            return new Vector(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        /// <summary>Value comparison with a small tolerance; null-safe.</summary>
        public static bool operator ==(VectorBase a, VectorBase b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return NearlyEqual(a.X, b.X) && NearlyEqual(a.Y, b.Y) && NearlyEqual(a.Z, b.Z);
        }

        public static bool operator !=(VectorBase a, VectorBase b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            VectorBase v = obj as VectorBase;
            return !ReferenceEquals(v, null) && this == v;
        }

        /// <summary>Constant, since equality uses a tolerance.</summary>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>"x, y, z" in the current culture; split on ", " to read it back.</summary>
        public override string ToString()
        {
            return X.ToString() + ", " + Y.ToString() + ", " + Z.ToString();
        }

        internal static bool NearlyEqual(double a, double b)
        {
            double scale = Math.Max(1.0, Math.Max(Math.Abs(a), Math.Abs(b)));
            return Math.Abs(a - b) <= Tolerance * scale;
        }
    }
}
