using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// An orientation given by its Z direction and a direction in its ZX plane.
	/// </summary>
	[Serializable]
	public class OrientationTwoDirections : OrientationBase
	{
		/// <summary>
		/// Z along Z, X along X (for the XmlSerializer).
		/// </summary>
		public OrientationTwoDirections()
			: this(new DirectionExpression(new Vector(0, 0, 1)), new DirectionExpression(new Vector(1, 0, 0)))
		{
		}

		public OrientationTwoDirections(DirectionExpression dir1, DirectionExpression dir2)
		{
			DirectionZ = dir1;
			DirectionX = dir2;
		}

		public DirectionExpression DirectionZ { get; set; }

		public DirectionExpression DirectionX { get; set; }

		public override OMatrix Value
		{
			get
			{
				TMatrix mat = new TMatrix();
				mat.SetOrientation(Plane.ZX, DirectionZ.Value, DirectionX.Value);
				return mat.Orientation;
			}
		}
	}
}
