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
        public TMatrix(double[] arr)
        {
            m_arr = new double[12];
            System.Array.Copy(arr, m_arr, 12);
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
                double x = value.X, y = value.Y, z = value.Z;
                m_arr[9] = x;
                m_arr[10] = y;
                m_arr[11] = z;
            }
        }

        /// <summary>Copy of the rotation.</summary>
        public OMatrix Orientation
        {
            get { return new OMatrix(m_arr); }
        }

        /// <summary>Copy of the row of an axis; Origin gives a copy of the position.</summary>
        public VectorBase this[Coordinate c]
        {
            get
            {
                int i = 3 * (int)c;
                return new Vector(m_arr[i], m_arr[i + 1], m_arr[i + 2]);
            }
        }

        /// <summary>[Rᵀ, −t·Rᵀ].</summary>
        public TMatrix InverseTransformationMatrix
        {
            get
            {
                double[] r = m_arr;
                double[] a = new double[12];
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        a[3 * i + j] = r[3 * j + i];
                for (int j = 0; j < 3; j++)
                    a[9 + j] = -(r[9] * a[j] + r[10] * a[3 + j] + r[11] * a[6 + j]);
                return new TMatrix(a);
            }
        }

        /// <summary>Replaces the rotation; the position is kept.</summary>
        public void SetOrientation(OMatrix o)
        {
            System.Array.Copy(o.m_arr, m_arr, 9);
        }

        /// <summary>
        /// Builds the rotation from two directions in the plane ZX, the one the library uses:
        /// Z = unit(v1), X = unit(v2 − (v2·Z)Z), Y = Z×X.
        /// </summary>
        public void SetOrientation(Plane plane, VectorBase v1, VectorBase v2)
        {
            Vector a = new Vector(v1);
            a.MakeUnitVector();
            Vector b = new Vector(v2 + a * -Vector.Dot(v2, a));
            double lenB = Math.Sqrt(Vector.Dot(b, b));
            if (Vector.Dot(a, a) == 0 || lenB <= 1e-12 * Math.Sqrt(Vector.Dot(v2, v2)) || lenB == 0)
                throw new ArgumentException("The directions are zero or parallel.");
            b.MakeUnitVector();
            Vector c = Vector.Cross(a, b);

            SetRow(2, a);
            SetRow(0, b);
            SetRow(1, c);
        }

        /// <summary>Apply a, then b: p * a * b.</summary>
        public static TMatrix operator *(TMatrix a, TMatrix b)
        {
            double[] r = OMatrix.Multiply(a.m_arr, b.m_arr);
            double[] arr = new double[12];
            System.Array.Copy(r, arr, 9);
            TMatrix m = new TMatrix(arr);
            m.Position = a.Position * b;
            return m;
        }

        /// <summary>Value comparison with a small tolerance; null-safe.</summary>
        public static bool operator ==(TMatrix a, TMatrix b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return OMatrix.NearlyEqual(a.m_arr, b.m_arr);
        }

        public static bool operator !=(TMatrix a, TMatrix b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            TMatrix m = obj as TMatrix;
            return !ReferenceEquals(m, null) && this == m;
        }

        /// <summary>Constant, since equality uses a tolerance.</summary>
        public override int GetHashCode()
        {
            return 0;
        }

        private void SetRow(int row, VectorBase v)
        {
            m_arr[3 * row] = v.X;
            m_arr[3 * row + 1] = v.Y;
            m_arr[3 * row + 2] = v.Z;
        }

        /// <summary>Live view of the position of a TMatrix.</summary>
        [Serializable]
        private class PositionView : VectorBase
        {
            private readonly TMatrix m_owner;

            public PositionView(TMatrix owner)
            {
                m_owner = owner;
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
