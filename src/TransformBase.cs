using System;
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A placement term: position and orientation.
	/// </summary>
	[Serializable]
	public abstract class TransformBase : ObjectBase
	{
		/// <summary>
		/// A copy of the placement. Setting a different one raises TRANSFORM.
		/// </summary>
		[XmlIgnore]
		public abstract TMatrix TransformationMatrix { get; set; }

		public VectorBase Position
		{
			get { return new Vector(TransformationMatrix.Position); }
		}

		public OMatrix Orientation
		{
			get { return TransformationMatrix.Orientation; }
		}

		/// <summary>
		/// True when the placement follows something else.
		/// </summary>
		public virtual bool IsParameterized
		{
			get { return false; }
		}

		/// <summary>
		/// True when the placement follows ob.
		/// </summary>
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
