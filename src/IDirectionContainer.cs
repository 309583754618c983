namespace IXRANEX.Managed
{
	/// <summary>
	/// Something with local axis directions.
	/// </summary>
	public interface IDirectionContainer
	{
		VectorBase GetDirection(Coordinate coordinate);
	}
}
