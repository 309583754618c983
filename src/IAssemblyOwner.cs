namespace IXRANEX.Managed
{
	/// <summary>
	/// Owner of an assembly: its document, and how a duplicate reference is handled.
	/// </summary>
	public interface IAssemblyOwner
	{
		Document Owner { get; }
		void ProcessDuplicateReference(Reference refer);
	}
}
