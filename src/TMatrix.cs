using System;

namespace IXRANEX.Managed
{
    /// <summary>
    /// Rotation plus position: p_global = p_local * R + t. The rows of R are the local axes.
    /// </summary>
    [Serializable]
    public class TMatrix
    {
        /// <summary>12 values: R row-major (0-8), then position t (9-11).</summary>
        internal readonly double[] m_arr;

        /// <summary>Identity rotation, zero position.</summary>
        public TMatrix()
        {
            m_arr = new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 };
        }

        /// <summary>From 12 values: R row-major, then position (same layout as Array).</summary>
        public TMatrix(double[] arValues)
        {
            m_arr = new double[12];
            System.Array.Copy(arValues, m_arr, 12);
        }

        /// <summary>Copy of the 12 values: R row-major, then position.</summary>
        public double[] Array
        {
            get { return (double[])m_arr.Clone(); }
        }

        /// <summary>
        /// The getter returns a live view: setting its X, Y or Z writes into this matrix.
        /// The setter copies the values.
        /// </summary>
        public VectorBase Position
        {
            get { return new PositionView(this); }
            set
            {
                double dX = value.X, dY = value.Y, dZ = value.Z;
                m_arr[9] = dX;
                m_arr[10] = dY;
                m_arr[11] = dZ;
            }
        }

        /// <summary>Copy of the rotation.</summary>
        public OMatrix Orientation
        {
            get { return new OMatrix(m_arr); }
        }

        /// <summary>Copy of the row of an axis; Origin gives a copy of the position.</summary>
        public VectorBase this[Coordinate coord]
        {
            get
            {
                int nIndex = 3 * (int)coord;
                return new Vector(m_arr[nIndex], m_arr[nIndex + 1], m_arr[nIndex + 2]);
            }
        }

        /// <summary>[Rᵀ, −t·Rᵀ].</summary>
        public TMatrix InverseTransformationMatrix
        {
            get
            {
                double[] arValues = m_arr;
                double[] arInverse = new double[12];
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        arInverse[3 * i + j] = arValues[3 * j + i];
                for (int j = 0; j < 3; j++)
                    arInverse[9 + j] = -(arValues[9] * arInverse[j] + arValues[10] * arInverse[3 + j] + arValues[11] * arInverse[6 + j]);
                return new TMatrix(arInverse);
            }
        }

        /// <summary>Replaces the rotation; the position is kept.</summary>
        public void SetOrientation(OMatrix mat)
        {
            System.Array.Copy(mat.m_arr, m_arr, 9);
        }

        /// <summary>
        /// Builds the rotation from two directions in the plane ZX, the one the library uses:
        /// Z = unit(vecDirection1), X = unit(vecDirection2 − (vecDirection2·Z)Z), Y = Z×X.
        /// </summary>
        public void SetOrientation(Plane plane, VectorBase vecDirection1, VectorBase vecDirection2)
        {
            Vector vecDirectionZ = new Vector(vecDirection1);
            vecDirectionZ.MakeUnitVector();
            Vector vecDirectionX = new Vector(vecDirection2 + vecDirectionZ * -Vector.Dot(vecDirection2, vecDirectionZ));
            double dLengthX = Math.Sqrt(Vector.Dot(vecDirectionX, vecDirectionX));
            if (Vector.Dot(vecDirectionZ, vecDirectionZ) == 0 || dLengthX <= 1e-12 * Math.Sqrt(Vector.Dot(vecDirection2, vecDirection2)) || dLengthX == 0)
                throw new ArgumentException("The directions are zero or parallel.");
            vecDirectionX.MakeUnitVector();
            Vector vecDirectionY = Vector.Cross(vecDirectionZ, vecDirectionX);

            SetRow(2, vecDirectionZ);
            SetRow(0, vecDirectionX);
            SetRow(1, vecDirectionY);
        }

        /// <summary>Apply matA, then matB: p * matA * matB.</summary>
        public static TMatrix operator *(TMatrix matA, TMatrix matB)
        {
            double[] arRotation = OMatrix.Multiply(matA.m_arr, matB.m_arr);
            double[] arValues = new double[12];
            System.Array.Copy(arRotation, arValues, 9);
            TMatrix matResult = new TMatrix(arValues);
            matResult.Position = matA.Position * matB;
            return matResult;
        }

        /// <summary>Value comparison with a small tolerance; null-safe.</summary>
        public static bool operator ==(TMatrix matA, TMatrix matB)
        {
            if (ReferenceEquals(matA, matB))
                return true;
            if (ReferenceEquals(matA, null) || ReferenceEquals(matB, null))
                return false;
            return OMatrix.NearlyEqual(matA.m_arr, matB.m_arr);
        }

        public static bool operator !=(TMatrix matA, TMatrix matB)
        {
            return !(matA == matB);
        }

        public override bool Equals(object obj)
        {
            TMatrix mat = obj as TMatrix;
            return !ReferenceEquals(mat, null) && this == mat;
        }

        /// <summary>Constant, since equality uses a tolerance.</summary>
        public override int GetHashCode()
        {
            return 0;
        }

        private void SetRow(int nRow, VectorBase vec)
        {
            m_arr[3 * nRow] = vec.X;
            m_arr[3 * nRow + 1] = vec.Y;
            m_arr[3 * nRow + 2] = vec.Z;
        }

        /// <summary>Live view of the position of a TMatrix.</summary>
        [Serializable]
        private class PositionView : VectorBase
        {
            private readonly TMatrix m_owner;

            public PositionView(TMatrix matOwner)
            {
                m_owner = matOwner;
            }

            public override double X
            {
                get { return m_owner.m_arr[9]; }
                set { m_owner.m_arr[9] = value; }
            }

            public override double Y
            {
                get { return m_owner.m_arr[10]; }
                set { m_owner.m_arr[10] = value; }
            }

            public override double Z
            {
                get { return m_owner.m_arr[11]; }
                set { m_owner.m_arr[11] = value; }
            }
        }
    }
}
