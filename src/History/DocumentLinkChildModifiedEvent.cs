using System;
using System.Reflection;

namespace IXRANEX.Managed.History
{
	/// <summary>
	/// Records a change of a linked child of an object: the state of the child the named member
	/// links to, before the change.
	/// </summary>
	public static class DocumentLinkChildModifiedEvent
	{
		public static void DocumentLinkChildModified(Document doc, object obj, string strPropertyName)
		{
			HistoryManager manager = HistoryManager.GetRecorder(doc);
			if (null == manager)
				return;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			object value = null;
			for (Type t = obj.GetType(); null != t; t = t.BaseType)
			{
				FieldInfo fi = t.GetField(strPropertyName, flags);
				if (null != fi)
				{
					value = fi.GetValue(obj);
					break;
				}
				PropertyInfo pi = t.GetProperty(strPropertyName, flags);
				if (null != pi)
				{
					value = pi.GetValue(obj, null);
					break;
				}
			}
			ILinkBase link = value as ILinkBase;
			LinkContainer child = null != link ? link.Target : value as LinkContainer;
			if (null != child)
				manager.RecordState(child);
		}
	}
}
