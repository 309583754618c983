namespace IXRANEX.Managed.History
{
	/// <summary>
	/// Records an instance of a model file put into or taken out of a document.
	/// </summary>
	public class InstanceContainerHistEventBase
	{
		protected InstanceContainerHistEventBase(string strFilePath)
		{
			FilePath = strFilePath;
		}

		public string FilePath { get; private set; }

		public static void AddEventCore(Document doc, InstanceContainerHistEventBase ev)
		{
		}
	}
}
