using System;

namespace IXRANEX.Managed
{
    /// <summary>
    /// 3x3 rotation; the rows are the local X, Y, Z axes (row vector: v * R).
    /// </summary>
    [Serializable]
    public class OMatrix
    {
        /// <summary>9 values, row-major.</summary>
        internal readonly double[] m_arr;

        /// <summary>Identity.</summary>
        public OMatrix()
        {
            m_arr = new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
        }

        /// <summary>From 9 values, row-major (same layout as Array).</summary>
        public OMatrix(double[] arr)
        {
            m_arr = new double[9];
            System.Array.Copy(arr, m_arr, 9);
        }

        /// <summary>Copy of the 9 values, row-major.</summary>
        public double[] Array
        {
            get { return (double[])m_arr.Clone(); }
        }

        /// <summary>Copy of the row of an axis (X, Y or Z).</summary>
        public VectorBase this[Coordinate c]
        {
            get
            {
                if (c == Coordinate.Origin)
                    throw new ArgumentOutOfRangeException("c");
                int i = 3 * (int)c;
                return new Vector(m_arr[i], m_arr[i + 1], m_arr[i + 2]);
            }
        }

        /// <summary>Apply a, then b: the matrix product a·b.</summary>
        public static OMatrix operator *(OMatrix a, OMatrix b)
        {
            return new OMatrix(Multiply(a.m_arr, b.m_arr));
        }

        /// <summary>Value comparison with a small tolerance; null-safe.</summary>
        public static bool operator ==(OMatrix a, OMatrix b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return NearlyEqual(a.m_arr, b.m_arr);
        }

        public static bool operator !=(OMatrix a, OMatrix b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            OMatrix m = obj as OMatrix;
            return !ReferenceEquals(m, null) && this == m;
        }

        /// <summary>Constant, since equality uses a tolerance.</summary>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>Product of two row-major 3x3 matrices (first 9 values of each).</summary>
        internal static double[] Multiply(double[] a, double[] b)
        {
            double[] c = new double[9];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    c[3 * i + j] = a[3 * i] * b[j] + a[3 * i + 1] * b[3 + j] + a[3 * i + 2] * b[6 + j];
            return c;
        }

        internal static bool NearlyEqual(double[] a, double[] b)
        {
            for (int i = 0; i < a.Length; i++)
                if (!VectorBase.NearlyEqual(a[i], b[i]))
                    return false;
            return true;
        }
    }
}
