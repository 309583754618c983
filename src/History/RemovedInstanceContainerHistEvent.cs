namespace IXRANEX.Managed.History
{
	/// <summary>
	/// An instance of a model file was taken out of a document.
	/// </summary>
	public class RemovedInstanceContainerHistEvent : InstanceContainerHistEventBase
	{
		public RemovedInstanceContainerHistEvent(string strFilePath)
			: base(strFilePath)
		{
		}
	}
}
