using System;

namespace IXRANEX.Managed.History
{
	/// <summary>
	/// Notice of an undo or redo.
	/// </summary>
	public class HistoryEventArgs : EventArgs
	{
		public HistoryEventArgs(Document doc, bool bUndo)
		{
			Document = doc;
			IsUndo = bUndo;
		}

		public Document Document { get; private set; }

		/// <summary>
		/// True for an undo, false for a redo.
		/// </summary>
		public bool IsUndo { get; private set; }
	}
}
