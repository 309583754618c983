namespace IXRANEX.Managed.History
{
	/// <summary>
	/// Adds events that put entries into a document category or take them out.
	/// </summary>
	public static class DocumentCategoryAddRemoveEventBase
	{
		/// <summary>
		/// True when doc keeps a history that records now (not while it undoes or redoes).
		/// </summary>
		public static bool IsAvailableEvent(Document doc)
		{
			return null != HistoryManager.GetRecorder(doc);
		}

		/// <summary>
		/// Adds a history event of this library to doc's history.
		/// </summary>
		public static void AddEventCore(Document doc, object ev)
		{
			HistoryManager manager = HistoryManager.GetRecorder(doc);
			IHistoryEvent hev = ev as IHistoryEvent;
			if (null != manager && null != hev)
				manager.AddEvent(hev);
		}
	}
}
