using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A point term.
	/// </summary>
	[Serializable]
	public abstract class PointBase : ObjectBase, IPoint
	{
		public abstract VectorBase Value { get; }

		public VectorBase Position
		{
			get { return Value; }
		}

		public double X
		{
			get { return Value.X; }
		}

		public double Y
		{
			get { return Value.Y; }
		}

		public double Z
		{
			get { return Value.Z; }
		}

		/// <summary>
		/// True when the point follows something else.
		/// </summary>
		public virtual bool IsParameterized
		{
			get { return false; }
		}

		/// <summary>
		/// True when the point follows ob.
		/// </summary>
		public virtual bool IsUsed(object ob)
		{
			return false;
		}

		/// <summary>
		/// An unlinked copy holding the current value.
		/// </summary>
		public PointBase MakeReservedObject()
		{
			return new PointExpression(Value);
		}
	}
}
