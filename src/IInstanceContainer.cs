namespace IXRANEX.Managed
{
	/// <summary>
	/// Holds an instance of another model.
	/// </summary>
	public interface IInstanceContainer
	{
	}
}
