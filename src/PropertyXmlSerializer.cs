/*
 * Serializes a Property either inline or as a link to a file. WriteXml marks the element with
 * is_file and, for an IFileProperty, writes only its absolute path. ReadXml mirrors this by
 * opening that path as a document and taking its Property. PropertyXmlSerializerHelper turns a
 * serializer into a typed property by casting its Data.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
    public class PropertyXmlSerializer : AbstractXmlSerializer<Property>
    {
        public static implicit operator PropertyXmlSerializer(Property prop)
        {
            return new PropertyXmlSerializer(prop);
        }

        public PropertyXmlSerializer()
            : base()
        {
        }

        public PropertyXmlSerializer(Property prop)
            : base(prop)
        {
            
        }

        public sealed override void  ReadXml(XmlReader reader)
        {
            // Convert.ToBoolean returns false for a missing attribute, so elements without is_file
            // are read inline by the base.
            Boolean file_prop = Convert.ToBoolean(reader.GetAttribute("is_file"));
	        if (file_prop)
	        {
                String path = reader.GetAttribute("path");
                IPropertyDocument propDoc = (IPropertyDocument)Document.Open(path, false);
                Data = propDoc.Property;
                // The element's content is skipped, as a file-backed property is written with
                // attributes only.
                reader.Skip();
                return;
	        }
	        base.ReadXml(reader);
        }

        public sealed override void  WriteXml(XmlWriter writer)
        {
            IFileProperty prop = Data as IFileProperty;
	        if (prop != null)
	        {
		        writer.WriteAttributeString("is_file",Boolean.TrueString);
		        writer.WriteAttributeString("path", prop.AbsolutePath);
		        return;
	        }
            writer.WriteAttributeString("is_file", Boolean.FalseString);
            base.WriteXml(writer);
        }
    }

    public class PropertyXmlSerializerHelper<TProperty> where TProperty : Property
    {
        private TProperty m_prop;

        public static implicit operator PropertyXmlSerializerHelper<TProperty>(PropertyXmlSerializer ser)
        {
            // The cast throws if Data is not a TProperty.
            return new PropertyXmlSerializerHelper<TProperty>((TProperty)ser.Data);
        }

        public static implicit operator TProperty(PropertyXmlSerializerHelper<TProperty> ser)
        {
            return ser.m_prop;
        }

        public PropertyXmlSerializerHelper(TProperty prop)
        {
            this.m_prop = prop;
        }
    }
}
