namespace IXRANEX.Managed
{
	/// <summary>
	/// Something on a layer.
	/// </summary>
	public interface IVisible
	{
		Layer Layer { get; set; }
	}
}
