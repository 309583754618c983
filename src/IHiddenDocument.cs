namespace IXRANEX.Managed
{
	/// <summary>
	/// A document that is never drawn.
	/// </summary>
	public interface IHiddenDocument
	{
	}
}
