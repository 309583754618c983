namespace IXRANEX.Managed
{
	/// <summary>
	/// Shown in a property grid.
	/// </summary>
	public interface IPropertyGridInfo
	{
	}
}
