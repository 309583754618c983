using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// An orientation given as a matrix.
	/// </summary>
	[Serializable]
	public class OrientationMatrix : OrientationBase
	{
		private readonly OMatrix m_mat;

		public OrientationMatrix(OMatrix mat)
		{
			m_mat = new OMatrix(mat.Array);
		}

		public override OMatrix Value
		{
			get { return new OMatrix(m_mat.Array); }
		}
	}
}
