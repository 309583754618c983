namespace IXRANEX.Managed.History
{
	/// <summary>
	/// After an undo or redo the navigator shows every item anew.
	/// </summary>
	public class UpdateAllItemInNavigatorAddon : IUpdateDocAddOn
	{
	}
}
