namespace IXRANEX.Managed
{
	/// <summary>
	/// What a new model document is made from.
	/// </summary>
	public class DocCreate3DInfo : DocCreateInfo
	{
	}
}
