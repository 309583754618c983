using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// An orientation given as a matrix.
	/// </summary>
	[Serializable]
	public class OrientationMatrix : OrientationBase
	{
		private OMatrix m_mat;

		/// <summary>
		/// Identity.
		/// </summary>
		public OrientationMatrix()
			: this(new OMatrix())
		{
		}

		public OrientationMatrix(OMatrix mat)
		{
			m_mat = new OMatrix(mat.Array);
		}

		public override OMatrix Value
		{
			get { return new OMatrix(m_mat.Array); }
		}

		/// <summary>
		/// The 9 values, row-major (what the XmlSerializer keeps).
		/// </summary>
		public double[] Array
		{
			get { return m_mat.Array; }
			set { m_mat = new OMatrix(value); }
		}
	}
}
