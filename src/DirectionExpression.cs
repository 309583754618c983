using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A direction.
	/// </summary>
	[Serializable]
	public class DirectionExpression
	{
		public DirectionExpression(Vector v)
		{
			Value = new Vector(v);
		}

		public Vector Value { get; private set; }
	}
}
