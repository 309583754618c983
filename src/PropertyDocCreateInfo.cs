namespace IXRANEX.Managed
{
	/// <summary>
	/// What a new property document is made from.
	/// </summary>
	public class PropertyDocCreateInfo : DocCreateInfo
	{
	}
}
