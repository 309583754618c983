namespace IXRANEX.Managed.Material
{
	/// <summary>
	/// A material.
	/// </summary>
	public interface IMaterial
	{
		double DensityValue { get; }
	}
}
