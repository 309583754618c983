namespace IXRANEX.Managed.History
{
	/// <summary>
	/// A document with an undo history.
	/// </summary>
	public interface IHistorySupport
	{
		HistoryManager HistoryManager { get; }
	}
}
