namespace IXRANEX.Managed.Symmetric
{
	/// <summary>
	/// Side of a symmetric pair.
	/// </summary>
	public enum SymmetricType
	{
		LEFT,
		RIGHT,
		UNKNOWN,
	}
}
