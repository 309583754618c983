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

        public Vector(double dX, double dY, double dZ)
            : base(dX, dY, dZ)
        {
        }

        /// <summary>Copy of the components of vec.</summary>
        public Vector(VectorBase vec)
            : base(vec.X, vec.Y, vec.Z)
        {
        }

        /// <summary>Scales to length 1; a zero vector is left unchanged.</summary>
        public void MakeUnitVector()
        {
            double dLength = Math.Sqrt(X * X + Y * Y + Z * Z);
            if (dLength == 0)
                return;
            X /= dLength;
            Y /= dLength;
            Z /= dLength;
        }

        /// <summary>
        /// A unit vector perpendicular to this one: this × (the axis with the smallest
        /// absolute component, X first on a tie), normalized.
        /// </summary>
        public VectorBase GetOrthoVector()
        {
            double dAbsX = Math.Abs(X), dAbsY = Math.Abs(Y), dAbsZ = Math.Abs(Z);
            Vector vecAxis;
            if (dAbsX <= dAbsY && dAbsX <= dAbsZ)
                vecAxis = new Vector(1, 0, 0);
            else if (dAbsY <= dAbsZ)
                vecAxis = new Vector(0, 1, 0);
            else
                vecAxis = new Vector(0, 0, 1);

            Vector vecResult = Cross(this, vecAxis);
            vecResult.MakeUnitVector();
            return vecResult;
        }

        internal static double Dot(VectorBase vecA, VectorBase vecB)
        {
            return vecA.X * vecB.X + vecA.Y * vecB.Y + vecA.Z * vecB.Z;
        }

        internal static Vector Cross(VectorBase vecA, VectorBase vecB)
        {
            return new Vector(
                vecA.Y * vecB.Z - vecA.Z * vecB.Y,
                vecA.Z * vecB.X - vecA.X * vecB.Z,
                vecA.X * vecB.Y - vecA.Y * vecB.X);
        }
    }
}
