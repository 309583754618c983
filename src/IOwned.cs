namespace IXRANEX.Managed
{
	/// <summary>
	/// An object with an owner.
	/// </summary>
	public interface IOwned
	{
		object Owner { get; }
		Document Document { get; }
	}
}
