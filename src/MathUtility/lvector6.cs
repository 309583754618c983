namespace IXRANEX.Managed.MathUtility
{
	/// <summary>
	/// Vector of six values (named by an alias in MaterialBase).
	/// </summary>
	public class lvector6
	{
	}
}
