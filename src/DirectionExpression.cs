using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A direction.
	/// </summary>
	[Serializable]
	public class DirectionExpression
	{
		/// <summary>
		/// Zero until Value is set (for the XmlSerializer).
		/// </summary>
		public DirectionExpression()
			: this(new Vector())
		{
		}

		public DirectionExpression(Vector v)
		{
			Value = new Vector(v);
		}

		public Vector Value { get; set; }
	}
}
