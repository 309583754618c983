namespace IXRANEX.Managed
{
	/// <summary>
	/// An object whose children are found by local name, the steps of a full name.
	/// </summary>
	public interface IContainer
	{
		ObjectBase FindLocal(string strName);
	}
}
