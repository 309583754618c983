namespace IXRANEX.Managed
{
	/// <summary>
	/// A source of update events.
	/// </summary>
	public interface IEventProvider
	{
		bool SkipUpdateObject();
	}
}
