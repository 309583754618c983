namespace IXRANEX.Managed
{
	/// <summary>
	/// A design point.
	/// </summary>
	public interface IDesignPoint
	{
	}
}
