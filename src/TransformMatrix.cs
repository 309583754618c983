using System;
using System.Xml.Serialization;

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

		[XmlIgnore]
		public override TMatrix TransformationMatrix
		{
			get
			{
				return new TMatrix(m_mat.Array);
			}
			set
			{
				TMatrix mat = new TMatrix(value.Array);
				if (mat == m_mat)
					return;
				m_mat = mat;
				raise_OnUpdate(this, new LinkEventArgs(NotifyReason.TRANSFORM));
			}
		}

		/// <summary>
		/// The 12 values: rotation row-major, then position (what the XmlSerializer keeps).
		/// </summary>
		public double[] Array
		{
			get { return m_mat.Array; }
			set { m_mat = new TMatrix(value); }
		}
	}
}
