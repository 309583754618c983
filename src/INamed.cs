namespace IXRANEX.Managed
{
	/// <summary>
	/// A named object.
	/// </summary>
	public interface INamed
	{
		string Name { get; set; }
		string FullName { get; }
		string NonSymmetricName { get; }
	}
}
