namespace IXRANEX.Managed.History
{
	/// <summary>
	/// Records a rename: undo gives the object its old name back, redo the new one.
	/// </summary>
	public class ObjectBaseNameModifiedEvent : IHistoryEvent
	{
		private readonly INamed m_named;

		private readonly string m_strOldName;

		private readonly string m_strNewName;

		private ObjectBaseNameModifiedEvent(INamed named, string strOldName, string strNewName)
		{
			m_named = named;
			m_strOldName = strOldName;
			m_strNewName = strNewName;
		}

		string IHistoryEvent.Name
		{
			get { return GetType().Name; }
		}

		IUpdateDocAddOn[] IHistoryEvent.Addons
		{
			get { return null; }
		}

		void IHistoryEvent.Undo()
		{
			m_named.Name = m_strOldName;
		}

		void IHistoryEvent.Redo()
		{
			m_named.Name = m_strNewName;
		}

		/// <summary>
		/// Called before the name changes; recorded when ob is named and in a document with a
		/// history.
		/// </summary>
		public static void ObjectBaseNameModified(ObjectBase ob, string strOldName, string strNewName)
		{
			INamed named = ob as INamed;
			HistoryManager manager = HistoryManager.GetRecorder(ob.Document);
			if (null == named || null == manager)
				return;
			manager.AddEvent(new ObjectBaseNameModifiedEvent(named, strOldName, strNewName));
		}
	}
}
