using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// An orientation given by its Z direction and a direction in its ZX plane.
	/// </summary>
	[Serializable]
	public class OrientationTwoDirections : OrientationBase
	{
		private readonly DirectionExpression m_z;

		private readonly DirectionExpression m_x;

		public OrientationTwoDirections(DirectionExpression dir1, DirectionExpression dir2)
		{
			m_z = dir1;
			m_x = dir2;
		}

		public override OMatrix Value
		{
			get
			{
				TMatrix mat = new TMatrix();
				mat.SetOrientation(Plane.ZX, m_z.Value, m_x.Value);
				return mat.Orientation;
			}
		}
	}
}
