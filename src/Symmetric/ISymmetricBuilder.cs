namespace IXRANEX.Managed.Symmetric
{
	/// <summary>
	/// Builds a symmetric twin.
	/// </summary>
	public interface ISymmetricBuilder
	{
	}
}
