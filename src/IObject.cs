namespace IXRANEX.Managed
{
	/// <summary>
	/// A model object.
	/// </summary>
	public interface IObject
	{
	}
}
