namespace IXRANEX.Managed.History
{
	/// <summary>
	/// Adds events that put entries into a document category or take them out.
	/// </summary>
	public static class DocumentCategoryAddRemoveEventBase
	{
		public static bool IsAvailableEvent(Document doc)
		{
			return doc is IHistorySupport;
		}

		public static void AddEventCore(Document doc, object ev)
		{
		}
	}
}
