namespace IXRANEX.Managed
{
	/// <summary>
	/// Something that can be switched on and off for analysis.
	/// </summary>
	public interface IEnable
	{
		bool Enabled { get; set; }
	}
}
