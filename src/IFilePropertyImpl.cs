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

		/// <summary>
		/// Adds the children the document does not hold yet (a load reads the others in place).
		/// </summary>
		public static void SetChilds(ObjectBase[] childs, PropertyDocumentBase doc)
		{
			if (null == childs)
				return;
			List<ObjectBase> lstHeld = new List<ObjectBase>(((IPropertyDocument)doc).DesignVariables);
			foreach (ObjectBase ob in childs)
			{
				if (!lstHeld.Contains(ob))
					doc.Add(ob);
			}
		}
	}
}
