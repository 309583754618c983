namespace IXRANEX.Managed
{
	/// <summary>
	/// Can be seen through a reference inside an instance.
	/// </summary>
	public interface IReferencable
	{
		void Instantiate(Reference reference, IXRANEX.Managed.Render.Canvas canvas);
		void MakeReference(System.Collections.Generic.LinkedList<Reference> lstRef);
		bool Referencable { get; }
		bool Visible { get; }
	}
}
