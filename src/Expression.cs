using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Base of values given as text.
	/// </summary>
	[Serializable]
	public abstract class Expression : ObjectBase
	{
		/// <summary>
		/// The text of the value.
		/// </summary>
		public abstract string String { get; set; }
	}
}
