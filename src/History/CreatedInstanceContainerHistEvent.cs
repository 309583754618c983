namespace IXRANEX.Managed.History
{
	/// <summary>
	/// An instance of a model file was put into a document.
	/// </summary>
	public class CreatedInstanceContainerHistEvent : InstanceContainerHistEventBase
	{
		public CreatedInstanceContainerHistEvent(string strFilePath)
			: base(strFilePath)
		{
		}
	}
}
