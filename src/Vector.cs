using System;

namespace IXRANEX.Managed
{
    /// <summary>
    /// A plain vector value.
    /// </summary>
    [Serializable]
    public class Vector : VectorBase
    {
        /// <summary>Zero vector.</summary>
        public Vector()
        {
        }

        public Vector(double x, double y, double z)
            : base(x, y, z)
        {
        }

        /// <summary>Copy of the components of v.</summary>
        public Vector(VectorBase v)
            : base(v.X, v.Y, v.Z)
        {
        }

        /// <summary>Scales to length 1; a zero vector is left unchanged.</summary>
        public void MakeUnitVector()
        {
            double len = Math.Sqrt(X * X + Y * Y + Z * Z);
            if (len == 0)
                return;
            X /= len;
            Y /= len;
            Z /= len;
        }

        /// <summary>
        /// A unit vector perpendicular to this one: this × (the axis with the smallest
        /// absolute component, X first on a tie), normalized.
        /// </summary>
        public VectorBase GetOrthoVector()
        {
            double ax = Math.Abs(X), ay = Math.Abs(Y), az = Math.Abs(Z);
            Vector axis;
            if (ax <= ay && ax <= az)
                axis = new Vector(1, 0, 0);
            else if (ay <= az)
                axis = new Vector(0, 1, 0);
            else
                axis = new Vector(0, 0, 1);

            Vector result = Cross(this, axis);
            result.MakeUnitVector();
            return result;
        }

        internal static double Dot(VectorBase a, VectorBase b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        internal static Vector Cross(VectorBase a, VectorBase b)
        {
            return new Vector(
                a.Y * b.Z - a.Z * b.Y,
                a.Z * b.X - a.X * b.Z,
                a.X * b.Y - a.Y * b.X);
        }
    }
}
