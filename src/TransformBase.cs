using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A placement term: position and orientation.
	/// </summary>
	[Serializable]
	public abstract class TransformBase : ObjectBase
	{
		public abstract TMatrix TransformationMatrix { get; set; }

		public VectorBase Position
		{
			get { return new Vector(TransformationMatrix.Position); }
		}

		public OMatrix Orientation
		{
			get { return TransformationMatrix.Orientation; }
		}

		public virtual bool IsParameterized
		{
			get { return false; }
		}

		public virtual bool IsUsed(object ob)
		{
			return false;
		}

		/// <summary>
		/// An unlinked copy holding the current placement.
		/// </summary>
		public TransformBase MakeReservedObject()
		{
			return new TransformMatrix(TransformationMatrix);
		}
	}
}
