namespace IXRANEX.Managed.MathUtility
{
	/// <summary>
	/// Vector of nine values (named by an alias in MaterialBase).
	/// </summary>
	public class lvector9
	{
	}
}
