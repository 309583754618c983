namespace IXRANEX.Managed
{
	/// <summary>
	/// Keeps the documents this one depends on.
	/// </summary>
	public interface IRelatedDocument
	{
		void RegisterDependentDocument(Document doc);
		void UnregisterDependentDocument(Document doc);
	}
}
