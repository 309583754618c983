using System;
using System.Xml;

namespace IXRANEX.Managed.Utility
{
	/// <summary>
	/// Key nodes in the XML of saved objects.
	/// </summary>
	public static class Serialization
	{
		public static void EliminateKeyNode(XmlElement element)
		{
			throw new NotImplementedException();
		}

		public static XmlElement EnsureGetKeyNode(XmlNode node, nuint key, string strName)
		{
			throw new NotImplementedException();
		}
	}
}
