using System.Collections.Generic;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Context of an undo snapshot: links are stored as object keys, and the snapshot keeps the
	/// objects it names that way alive.
	/// </summary>
	public class UndoRedoSerializeContext
	{
		internal readonly List<ObjectBase> Kept = new List<ObjectBase>();

		/// <summary>
		/// The key a snapshot stores for ob (zero for none).
		/// </summary>
		internal ulong Keep(ObjectBase ob)
		{
			if (null == ob)
				return 0;
			Kept.Add(ob);
			return ob.Key.ToUInt64();
		}
	}
}
