namespace IXRANEX.Managed.Symmetric
{
	/// <summary>
	/// Keeps a symmetric pair.
	/// </summary>
	public interface ISymmetricManager
	{
		bool NonSymmetric { get; }
	}
}
