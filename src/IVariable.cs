namespace IXRANEX.Managed
{
	/// <summary>
	/// A named value.
	/// </summary>
	public interface IVariable
	{
		double Value { get; }
		string GetFullName();
	}
}
