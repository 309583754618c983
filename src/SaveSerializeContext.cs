namespace IXRANEX.Managed
{
	/// <summary>
	/// Context of a binary save: the folder of the file, for relative paths.
	/// </summary>
	public class SaveSerializeContext
	{
		public SaveSerializeContext(string strDirectoryName)
		{
			DirectoryName = strDirectoryName;
		}

		public string DirectoryName { get; private set; }
	}
}
