namespace IXRANEX.Managed.History
{
	/// <summary>
	/// Records a rename.
	/// </summary>
	public static class ObjectBaseNameModifiedEvent
	{
		public static void ObjectBaseNameModified(ObjectBase ob, string strOldName, string strNewName)
		{
		}
	}
}
