namespace IXRANEX.Managed.History
{
	/// <summary>
	/// Records a change of a linked child of an object.
	/// </summary>
	public static class DocumentLinkChildModifiedEvent
	{
		public static void DocumentLinkChildModified(Document doc, object obj, string strPropertyName)
		{
		}
	}
}
