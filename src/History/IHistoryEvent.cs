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

		/// <summary>
		/// Work for the document after the step is undone or redone, or null.
		/// </summary>
		IUpdateDocAddOn[] Addons { get; }

		void Undo();

		void Redo();
	}
}
