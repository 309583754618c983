namespace IXRANEX.Managed
{
	/// <summary>
	/// A design parameter.
	/// </summary>
	public interface IDesignParameter
	{
	}
}
