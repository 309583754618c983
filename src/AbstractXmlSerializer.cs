using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Writes an object of any subclass of T with its runtime type, as
	/// &lt;X type="assembly qualified name"&gt;&lt;TypeName&gt;...&lt;/TypeName&gt;&lt;/X&gt;, so that it
	/// reads back as the same type.
	/// </summary>
	public class AbstractXmlSerializer<T> : IXmlSerializable
	{
		public AbstractXmlSerializer()
		{
		}

		public AbstractXmlSerializer(T data)
		{
			Data = data;
		}

		public T Data { get; set; }

		/// <summary>
		/// XmlSerializer's generated code casts a member of type T to and from this wrapper.
		/// </summary>
		public static implicit operator AbstractXmlSerializer<T>(T data)
		{
			return null == (object)data ? null : new AbstractXmlSerializer<T>(data);
		}

		public static implicit operator T(AbstractXmlSerializer<T> wrapper)
		{
			return null == wrapper ? default(T) : wrapper.Data;
		}

		XmlSchema IXmlSerializable.GetSchema()
		{
			return null;
		}

		public virtual void ReadXml(XmlReader reader)
		{
			reader.MoveToContent();
			string strType = reader.GetAttribute("type");
			if (reader.IsEmptyElement || null == strType)
			{
				reader.Skip();
				return;
			}
			reader.ReadStartElement();
			reader.MoveToContent();
			Data = (T)new XmlSerializer(Type.GetType(strType, true)).Deserialize(reader);
			reader.MoveToContent();
			reader.ReadEndElement();
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			if (null == (object)Data)
				return;
			Type type = Data.GetType();
			writer.WriteAttributeString("type", type.AssemblyQualifiedName);
			new XmlSerializer(type).Serialize(writer, Data);
		}
	}
}
