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
        public OMatrix(double[] arValues)
        {
            m_arr = new double[9];
            System.Array.Copy(arValues, m_arr, 9);
        }

        /// <summary>Copy of the 9 values, row-major.</summary>
        public double[] Array
        {
            get { return (double[])m_arr.Clone(); }
        }

        /// <summary>Copy of the row of an axis (X, Y or Z).</summary>
        public VectorBase this[Coordinate coord]
        {
            get
            {
                if (coord == Coordinate.Origin)
                    throw new ArgumentOutOfRangeException("coord");
                int nIndex = 3 * (int)coord;
                return new Vector(m_arr[nIndex], m_arr[nIndex + 1], m_arr[nIndex + 2]);
            }
        }

        /// <summary>Apply matA, then matB: the matrix product matA·matB.</summary>
        public static OMatrix operator *(OMatrix matA, OMatrix matB)
        {
            return new OMatrix(Multiply(matA.m_arr, matB.m_arr));
        }

        /// <summary>Value comparison with a small tolerance; null-safe.</summary>
        public static bool operator ==(OMatrix matA, OMatrix matB)
        {
            if (ReferenceEquals(matA, matB))
                return true;
            if (ReferenceEquals(matA, null) || ReferenceEquals(matB, null))
                return false;
            return NearlyEqual(matA.m_arr, matB.m_arr);
        }

        public static bool operator !=(OMatrix matA, OMatrix matB)
        {
            return !(matA == matB);
        }

        public override bool Equals(object obj)
        {
            OMatrix mat = obj as OMatrix;
            return !ReferenceEquals(mat, null) && this == mat;
        }

        /// <summary>Constant, since equality uses a tolerance.</summary>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>Product of two row-major 3x3 matrices (first 9 values of each).</summary>
        internal static double[] Multiply(double[] arA, double[] arB)
        {
            double[] arResult = new double[9];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    arResult[3 * i + j] = arA[3 * i] * arB[j] + arA[3 * i + 1] * arB[3 + j] + arA[3 * i + 2] * arB[6 + j];
            return arResult;
        }

        internal static bool NearlyEqual(double[] arA, double[] arB)
        {
            for (int i = 0; i < arA.Length; i++)
                if (!VectorBase.NearlyEqual(arA[i], arB[i]))
                    return false;
            return true;
        }
    }
}
