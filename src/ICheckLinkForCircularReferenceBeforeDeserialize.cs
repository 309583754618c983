namespace IXRANEX.Managed
{
	/// <summary>
	/// Marks a property whose links are walked through its linked object for the circular check.
	/// </summary>
	public interface ICheckLinkForCircularReferenceBeforeDeserialize
	{
	}
}
