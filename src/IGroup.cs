namespace IXRANEX.Managed
{
	/// <summary>
	/// A group of objects.
	/// </summary>
	public interface IGroup
	{
	}
}
