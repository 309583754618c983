using System;

namespace IXRANEX.Managed.History
{
	/// <summary>
	/// Notice of an undo or redo.
	/// </summary>
	public class HistoryEventArgs : EventArgs
	{
	}
}
