namespace IXRANEX.Managed.History
{
	/// <summary>
	/// Work done after a history step is undone or redone.
	/// </summary>
	public interface IUpdateDocAddOn
	{
	}
}
