namespace IXRANEX.Managed.Symmetric
{
	/// <summary>
	/// Brings a symmetric twin in step with its original.
	/// </summary>
	public interface ISymmetricUpdater
	{
		void Initialize(SymmetricManager manager);
		bool Update(ObjectBase tool, ObjectBase target, SymmetricType symType, Plane symPlane, Document doc);
	}
}
