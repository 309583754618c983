using System;

namespace IXRANEX.Managed.History
{
	/// <summary>
	/// A rename is recorded as the object's state: undo and redo restore the name, and the
	/// object's FixUp, seeing the name differ, tells the rename and fixes up what follows it.
	/// </summary>
	public static class ObjectBaseNameModifiedEvent
	{
		/// <summary>
		/// Called before the name changes; recorded when ob is named and in a document with a
		/// history. Once ob has told its new name, its FixUp runs with the state before, as after
		/// an undo: unrecorded, and without telling the rename a second time.
		/// </summary>
		public static void ObjectBaseNameModified(ObjectBase ob, string strOldName, string strNewName)
		{
			HistoryManager manager = HistoryManager.GetRecorder(ob.Document);
			if (!(ob is INamed) || null == manager)
				return;
			manager.RecordState(ob);
			ObjectBase obBefore = ObjectModifiedEvent.Copy(ob);
			EventHandler<LinkEventArgs> h = null;
			h = delegate(object sender, LinkEventArgs arg)
			{
				if (sender != ob || !(arg is NameChangedEventArgs))
					return;
				ob.OnUpdate -= h;
				EventHandler<LinkEventArgs> hUpdate = ob.m_core.Update;
				ob.m_core.Update = null;
				try
				{
					manager.RunUnrecorded(delegate { ob.FixUp(obBefore); });
				}
				finally
				{
					ob.m_core.Update = hUpdate;
				}
			};
			ob.OnUpdate += h;
		}
	}
}
