namespace IXRANEX.Managed
{
	/// <summary>
	/// A design sub-entity.
	/// </summary>
	public interface IDesignSubEntity
	{
	}
}
