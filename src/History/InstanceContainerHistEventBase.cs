namespace IXRANEX.Managed.History
{
	/// <summary>
	/// Records an instance of a model file put into or taken out of a document. Opening or
	/// closing the file again is the host's, so undo and redo only move the record.
	/// </summary>
	public class InstanceContainerHistEventBase : IHistoryEvent
	{
		protected InstanceContainerHistEventBase(string strFilePath)
		{
			FilePath = strFilePath;
		}

		public string FilePath { get; private set; }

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
		}

		void IHistoryEvent.Redo()
		{
		}

		public static void AddEventCore(Document doc, InstanceContainerHistEventBase ev)
		{
			HistoryManager manager = HistoryManager.GetRecorder(doc);
			if (null != manager)
				manager.AddEvent(ev);
		}
	}
}
