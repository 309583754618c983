using System;

namespace IXRANEX.Managed.History
{
	/// <summary>
	/// The undo history of a document.
	/// </summary>
	public class HistoryManager
	{
		private readonly Document m_doc;

		public HistoryManager(Document doc)
		{
			m_doc = doc;
		}

		public object GetAddon(Type type)
		{
			return null;
		}

		/// <summary>
		/// Records the state of ob before a change.
		/// </summary>
		internal static void RecordModified(ObjectBase ob, Document doc)
		{
		}

		/// <summary>
		/// Runs an action as one history step.
		/// </summary>
		internal static void RunStep(string strName, Type mergeKind, Action action)
		{
			action();
		}
	}
}
