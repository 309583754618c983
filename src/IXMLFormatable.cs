namespace IXRANEX.Managed
{
	/// <summary>
	/// Gives and takes its data as XML.
	/// </summary>
	public interface IXMLFormatable
	{
	}
}
