namespace IXRANEX.Managed
{
	/// <summary>
	/// A spline curve.
	/// </summary>
	public interface ISpline
	{
	}
}
