namespace IXRANEX.Managed.History
{
	/// <summary>
	/// Work done after a history step is undone or redone.
	/// </summary>
	public interface IUpdateDocAddOn
	{
		/// <summary>
		/// Runs once after a step that names this addon is undone or redone.
		/// </summary>
		void AfterUndoRedo(Document doc);
	}
}
