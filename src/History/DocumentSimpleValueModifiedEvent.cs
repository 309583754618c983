namespace IXRANEX.Managed.History
{
	/// <summary>
	/// Records the old value of a named member of an object, which undo and redo swap back.
	/// </summary>
	public class DocumentSimpleValueModifiedEvent<T>
	{
		public delegate void PostExecuteCallback(object objParam);

		protected Document m_doc;

		protected object m_obj;

		protected object m_objParam;

		public DocumentSimpleValueModifiedEvent(Document doc, object obj, string strPropertyName, object objTarget, object objParam, PostExecuteCallback delPostExecute)
		{
			m_doc = doc;
			m_obj = obj;
			m_objParam = objParam;
		}

		protected virtual void AfterUndo(HistoryEventArgs args)
		{
		}

		protected virtual void AfterRedo(HistoryEventArgs args)
		{
		}

		public static void DocumentSimpleValueModified(Document doc, object obj, string strPropertyName, T value)
		{
		}

		public static void DocumentSimpleValueModified(Document doc, object obj, string strPropertyName, T value, IUpdateDocAddOn[] addons, object objParam, PostExecuteCallback delPostExecute)
		{
		}
	}
}
