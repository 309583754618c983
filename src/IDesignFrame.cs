namespace IXRANEX.Managed
{
	/// <summary>
	/// A design frame.
	/// </summary>
	public interface IDesignFrame
	{
	}
}
