/*
 * Holds three double components and builds every arithmetic result as a new Vector, leaving the
 * operands untouched. The operators read components through the virtual X, Y and Z properties, so
 * a derived type that overrides them is what gets scaled, rotated, transformed or added. Matrices
 * are read straight from their m_arr arrays: the first nine entries as a row-major 3×3 rotation
 * and, for TMatrix, entries 9 to 11 as the translation. Equality compares each component with
 * NearlyEqual, and because that tolerance is not transitive, GetHashCode returns one constant for
 * every vector.
 */
using System;
using System.Globalization;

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

        /// <summary>
        /// Backing fields for the virtual properties; a derived type that overrides X, Y or Z may
        /// bypass them entirely.
        /// </summary>
        private double m_dX;
        private double m_dY;
        private double m_dZ;

        /// <summary>
        /// Leaves all three components at 0.
        /// </summary>
        protected VectorBase()
        {
        }

        protected VectorBase(double dX, double dY, double dZ)
        {
            m_dX = dX;
            m_dY = dY;
            m_dZ = dZ;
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
        public double this[Coordinate coord]
        {
            get
            {
                switch (coord)
                {
                    case Coordinate.X: return X;
                    case Coordinate.Y: return Y;
                    case Coordinate.Z: return Z;
                    // Coordinate.Origin and any other value not listed above end up here.
                    default: throw new ArgumentOutOfRangeException("coord");
                }
            }
        }

        public static VectorBase operator *(VectorBase vec, double dFactor)
        {
            return new Vector(vec.X * dFactor, vec.Y * dFactor, vec.Z * dFactor);
        }

        /// <summary>Rotation, row vector: v * R.</summary>
        public static VectorBase operator *(VectorBase vec, OMatrix mat)
        {
            // Result component c is X*m[c] + Y*m[3+c] + Z*m[6+c], i.e. the row vector times the
            // matrix. Example: with rows (0,1,0), (-1,0,0), (0,0,1), the vector (1,0,0) becomes
            // (0,1,0).
            double[] arValues = mat.m_arr;
            return new Vector(
                vec.X * arValues[0] + vec.Y * arValues[3] + vec.Z * arValues[6],
                vec.X * arValues[1] + vec.Y * arValues[4] + vec.Z * arValues[7],
                vec.X * arValues[2] + vec.Y * arValues[5] + vec.Z * arValues[8]);
        }

        /// <summary>Point transform: v * R + t.</summary>
        public static VectorBase operator *(VectorBase vec, TMatrix mat)
        {
            // Same rotation as the OMatrix operator, then entries 9, 10 and 11 are added. Example:
            // identity rotation with those entries set to 1, 2, 3 maps (0,0,0) to (1,2,3).
            double[] arValues = mat.m_arr;
            return new Vector(
                vec.X * arValues[0] + vec.Y * arValues[3] + vec.Z * arValues[6] + arValues[9],
                vec.X * arValues[1] + vec.Y * arValues[4] + vec.Z * arValues[7] + arValues[10],
                vec.X * arValues[2] + vec.Y * arValues[5] + vec.Z * arValues[8] + arValues[11]);
        }

        public static VectorBase operator +(VectorBase vecA, VectorBase vecB)
        {
            return new Vector(vecA.X + vecB.X, vecA.Y + vecB.Y, vecA.Z + vecB.Z);
        }

        /// <summary>Value comparison with a small tolerance; null-safe.</summary>
        public static bool operator ==(VectorBase vecA, VectorBase vecB)
        {
            // Also covers both operands being null.
            if (ReferenceEquals(vecA, vecB))
                return true;
            // ReferenceEquals is used so the null check does not call this operator again.
            if (ReferenceEquals(vecA, null) || ReferenceEquals(vecB, null))
                return false;
            return NearlyEqual(vecA.X, vecB.X) && NearlyEqual(vecA.Y, vecB.Y) && NearlyEqual(vecA.Z, vecB.Z);
        }

        public static bool operator !=(VectorBase vecA, VectorBase vecB)
        {
            return !(vecA == vecB);
        }

        public override bool Equals(object obj)
        {
            VectorBase vec = obj as VectorBase;
            // The as cast yields null for null or non-VectorBase arguments, which makes Equals
            // return false.
            return !ReferenceEquals(vec, null) && this == vec;
        }

        /// <summary>Constant, since equality uses a tolerance.</summary>
        public override int GetHashCode()
        {
            // Every vector shares one hash, so hashed collections fall back to comparing with
            // Equals.
            return 0;
        }

        /// <summary>"x, y, z", round-trip and culture-independent; split on ", " to read it back.</summary>
        public override string ToString()
        {
            return X.ToString("R", CultureInfo.InvariantCulture) + ", " + Y.ToString("R", CultureInfo.InvariantCulture) + ", " + Z.ToString("R", CultureInfo.InvariantCulture);
        }

        internal static bool NearlyEqual(double dA, double dB)
        {
            // The tolerance is absolute for magnitudes up to 1 and relative above. Example: 0 and
            // 5e-10 compare with scale 1, so 5e-10 ≤ 1e-9 and they are equal; 1000 and
            // 1000.0000005 compare with scale 1000, so the limit is 1e-6 and they are also equal.
            double dScale = Math.Max(1.0, Math.Max(Math.Abs(dA), Math.Abs(dB)));
            return Math.Abs(dA - dB) <= Tolerance * dScale;
        }
    }
}
