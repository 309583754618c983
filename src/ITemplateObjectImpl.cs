using System.Xml;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Writes and reads one variable of a palette template as an element
	/// &lt;name value="text"/&gt;.
	/// </summary>
	public static class ITemplateObjectImpl
	{
		public static void WriteVariable(string strName, Variable var, XmlWriter writer, bool b)
		{
			writer.WriteStartElement(strName);
			writer.WriteAttributeString("value", var.String);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the text into the existing variable and leaves the reader on the next element.
		/// </summary>
		public static void ReadVariable(string strName, Variable var, XmlReader reader, bool b)
		{
			reader.MoveToContent();
			if (reader.Name != strName && !reader.ReadToNextSibling(strName))
				return;
			var.String = reader.GetAttribute("value");
			reader.Skip();
			reader.MoveToContent();
		}
	}
}
