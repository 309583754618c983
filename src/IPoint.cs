namespace IXRANEX.Managed
{
	/// <summary>
	/// Something with a position.
	/// </summary>
	public interface IPoint
	{
		VectorBase Position { get; }
	}
}
