namespace IXRANEX.Managed
{
	/// <summary>
	/// Context of a binary load: the folder of the file, for relative paths.
	/// </summary>
	public class LoadSerializeContext
	{
		public LoadSerializeContext(string strDirectoryName)
		{
			DirectoryName = strDirectoryName;
		}

		public string DirectoryName { get; private set; }
	}
}
