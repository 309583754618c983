namespace IXRANEX.Managed.History
{
	/// <summary>
	/// One recorded change that a history step undoes and redoes.
	/// </summary>
	internal interface IHistoryEvent
	{
		/// <summary>
		/// Name of a step made of this event alone.
		/// </summary>
		string Name { get; }

		void Undo();

		void Redo();
	}
}
