namespace IXRANEX.Managed
{
	/// <summary>
	/// Something that keeps other documents open.
	/// </summary>
	public interface IDocumentOwner
	{
		void GetOwnedDocuments(System.Collections.Generic.LinkedList<Document> lstOwned);
	}
}
