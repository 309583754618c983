using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Context of an undo snapshot: links are stored as object keys, and other shared objects as
	/// places in this context, which keeps every object the snapshot names that way alive.
	/// </summary>
	public class UndoRedoSerializeContext
	{
		private readonly List<object> m_lstKept = new List<object>();

		/// <summary>
		/// The key a snapshot stores for ob (zero for none).
		/// </summary>
		internal ulong Keep(ObjectBase ob)
		{
			if (null == ob)
				return 0;
			m_lstKept.Add(ob);
			return ob.Key.ToUInt64();
		}

		/// <summary>
		/// Writes ob as a reference to itself: reading the snapshot with this context gives ob.
		/// </summary>
		internal void Hold(object ob, SerializationInfo info)
		{
			info.SetType(typeof(Held));
			info.AddValue("m_nIndex", m_lstKept.Count);
			m_lstKept.Add(ob);
		}

		[Serializable]
		private class Held : IObjectReference
		{
			private int m_nIndex;

			public object GetRealObject(StreamingContext context)
			{
				return ((UndoRedoSerializeContext)context.Context).m_lstKept[m_nIndex];
			}
		}
	}
}
