using System.Collections.Generic;

namespace IXRANEX.Managed
{
	/// <summary>
	/// The children of a property file are the design variables of its document.
	/// </summary>
	public static class IFilePropertyImpl
	{
		public static ObjectBase[] GetChilds(PropertyDocumentBase doc)
		{
			return new List<ObjectBase>(((IPropertyDocument)doc).DesignVariables).ToArray();
		}

		public static void SetChilds(ObjectBase[] childs, PropertyDocumentBase doc)
		{
			if (null == childs)
				return;
			foreach (ObjectBase ob in childs)
				doc.Add(ob);
		}
	}
}
