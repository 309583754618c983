/*
 * Abstract base of orientation terms: subclasses supply Value as a rotation matrix; by default a
 * term follows no object.
 */
using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// An orientation term.
	/// </summary>
	[Serializable]
	public abstract class OrientationBase : ObjectBase
	{
		public abstract OMatrix Value { get; }

		public virtual bool IsParameterized
		{
			get { return false; }
		}

		/// <summary>
		/// Terms that follow another object override this to report whether ob is that object.
		/// </summary>
		public virtual bool IsUsed(object ob)
		{
			return false;
		}
	}
}
