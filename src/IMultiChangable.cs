namespace IXRANEX.Managed
{
	/// <summary>
	/// Can be changed together with others.
	/// </summary>
	public interface IMultiChangable
	{
	}
}
