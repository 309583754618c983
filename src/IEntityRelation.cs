namespace IXRANEX.Managed
{
	/// <summary>
	/// Lists the objects an object depends on.
	/// </summary>
	public interface IEntityRelation
	{
		System.Collections.Generic.IEnumerable<ObjectBase> GetChildList();
	}
}
