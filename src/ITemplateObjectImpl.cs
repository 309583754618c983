using System.Xml;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Writes and reads one variable of a palette template as an element
	/// &lt;name value="text"/&gt;, and reads a whole template into an object.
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
		/// The element is looked for at the reader, inside the element there, then after it.
		/// </summary>
		public static void ReadVariable(string strName, Variable var, XmlReader reader, bool b)
		{
			reader.MoveToContent();
			if (reader.Name != strName
				&& !(XmlNodeType.Element == reader.NodeType && reader.ReadToDescendant(strName))
				&& !reader.ReadToNextSibling(strName))
				return;
			var.String = reader.GetAttribute("value");
			reader.Skip();
			reader.MoveToContent();
		}

		/// <summary>
		/// Reads a template into ob, with BeforeReadTemplate and AfterReadTemplate around the read.
		/// </summary>
		public static void ReadTemplate(ITemplateObject ob, XmlReader reader)
		{
			if (!ob.IsReadAndWrite())
				return;
			ob.BeforeReadTemplate();
			try
			{
				ob.ReadTemplate(reader);
			}
			finally
			{
				ob.AfterReadTemplate();
			}
		}
	}
}
