namespace IXRANEX.Managed
{
	/// <summary>
	/// Something with an orientation.
	/// </summary>
	public interface IOrientation
	{
		OMatrix Orientation { get; }
	}
}
