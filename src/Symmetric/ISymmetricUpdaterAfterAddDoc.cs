namespace IXRANEX.Managed.Symmetric
{
	/// <summary>
	/// Updates a twin once it is in the document.
	/// </summary>
	public interface ISymmetricUpdaterAfterAddDoc
	{
		void UpdateAfterAddDoc(ObjectBase left, ObjectBase right, SymmetricType symType, Plane symPlane, Document doc);
	}
}
