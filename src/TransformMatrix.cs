using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A placement given as a matrix.
	/// </summary>
	[Serializable]
	public class TransformMatrix : TransformBase
	{
		private TMatrix m_mat;

		public TransformMatrix()
			: this(new TMatrix())
		{
		}

		public TransformMatrix(TMatrix mat)
		{
			m_mat = new TMatrix(mat.Array);
		}

		public override TMatrix TransformationMatrix
		{
			get { return new TMatrix(m_mat.Array); }
			set { m_mat = new TMatrix(value.Array); }
		}
	}
}
