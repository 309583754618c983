using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace IXRANEX.Managed.Utility
{
	/// <summary>
	/// Key nodes in the XML of saved objects: an element &lt;ObjectKey&gt; inside the element of an
	/// object tells ObjectBase.UpdateContents which live object that element is read into.
	/// </summary>
	public static class Serialization
	{
		/// <summary>
		/// Name of the key element.
		/// </summary>
		public const string KeyNodeName = "ObjectKey";

		private static readonly Dictionary<string, XmlSerializer> g_dicSerializer = new Dictionary<string, XmlSerializer>();

		/// <summary>
		/// Removes every key node below the element.
		/// </summary>
		public static void EliminateKeyNode(XmlElement element)
		{
			if (null == element)
				return;
			List<XmlNode> lst = new List<XmlNode>();
			foreach (XmlNode node in element.SelectNodes(".//" + KeyNodeName))
				lst.Add(node);
			foreach (XmlNode node in lst)
				node.ParentNode.RemoveChild(node);
		}

		/// <summary>
		/// The key node of the element strName below node ("." is node itself). An existing key
		/// node is kept as it is; otherwise one holding key is added. Null when there is no such
		/// element.
		/// </summary>
		public static XmlElement EnsureGetKeyNode(XmlNode node, nuint key, string strName)
		{
			XmlElement element = node.SelectSingleNode(strName) as XmlElement;
			if (null == element)
				return null;

			XmlElement keyNode = GetKeyNode(element);
			if (null != keyNode)
				return keyNode;

			keyNode = element.OwnerDocument.CreateElement(KeyNodeName);
			keyNode.InnerText = ((ulong)key).ToString(CultureInfo.InvariantCulture);
			element.PrependChild(keyNode);
			return keyNode;
		}

		/// <summary>
		/// The key node directly inside the element, or null.
		/// </summary>
		public static XmlElement GetKeyNode(XmlElement element)
		{
			foreach (XmlNode child in element.ChildNodes)
			{
				if (XmlNodeType.Element == child.NodeType && KeyNodeName == child.Name)
					return (XmlElement)child;
			}
			return null;
		}

		/// <summary>
		/// Reads the element strElementName into ob. An element whose key node holds the key of a
		/// live object of its type is read into that object member by member, so the object and
		/// the objects it holds stay; any other element is read as a new object.
		/// </summary>
		public static ObjectBase UpdateContents(XmlReader reader, ObjectBase ob, string strElementName)
		{
			XmlDocument dom = new XmlDocument();
			dom.XmlResolver = null;
			dom.Load(reader);
			if (dom.DocumentElement.Name != strElementName)
				throw new InvalidOperationException("<" + dom.DocumentElement.Name + "> is not <" + strElementName + ">.");
			return (ObjectBase)ReadElement(dom.DocumentElement, ob, ob.GetType());
		}

		private static object ReadElement(XmlElement element, object current, Type type)
		{
			ObjectBase target = FindKeyedObject(element, current, type);
			if (null == target)
			{
				EliminateKeyNode(element);
				return Deserialize(element, type);
			}

			foreach (MemberInfo member in GetXmlMembers(target.GetType()))
				ReadMember(element, target, member);
			return target;
		}

		/// <summary>
		/// The live object that the key node of the element names, if it is a type.
		/// </summary>
		private static ObjectBase FindKeyedObject(XmlElement element, object current, Type type)
		{
			XmlElement keyNode = GetKeyNode(element);
			if (null == keyNode)
				return null;
			ulong nKey = ulong.Parse(keyNode.InnerText, CultureInfo.InvariantCulture);
			if (0 == nKey)
				return null;

			ObjectBase ob = current as ObjectBase;
			if (null == ob || ob.Key.ToUInt64() != nKey)
				ob = ObjectBase.GetObjectByKey((nuint)nKey);
			if (null == ob || !type.IsInstanceOfType(ob))
				return null;
			return ob;
		}

		private static void ReadMember(XmlElement element, object target, MemberInfo member)
		{
			XmlAttributes attrs = new XmlAttributes(member);
			if (attrs.XmlIgnore)
				return;

			PropertyInfo prop = member as PropertyInfo;
			Type type = null != prop ? prop.PropertyType : ((FieldInfo)member).FieldType;
			object value;
			if (null != attrs.XmlAttribute)
			{
				string strAttr = string.IsNullOrEmpty(attrs.XmlAttribute.AttributeName) ? member.Name : attrs.XmlAttribute.AttributeName;
				XmlAttribute attr = element.Attributes[strAttr];
				if (null == attr)
					return;
				XmlElement valueElement = element.OwnerDocument.CreateElement("Value");
				valueElement.InnerText = attr.Value;
				value = Deserialize(valueElement, type);
			}
			else
			{
				string strName = member.Name;
				Type typeWrapper = null;
				if (0 < attrs.XmlElements.Count)
				{
					if (!string.IsNullOrEmpty(attrs.XmlElements[0].ElementName))
						strName = attrs.XmlElements[0].ElementName;
					typeWrapper = attrs.XmlElements[0].Type;
				}
				else if (null != attrs.XmlArray && !string.IsNullOrEmpty(attrs.XmlArray.ElementName))
				{
					strName = attrs.XmlArray.ElementName;
				}

				XmlElement child = element[strName];
				if (null == child)
					return;

				object current = null == prop ? ((FieldInfo)member).GetValue(target) : prop.GetValue(target, null);
				if (type.IsArray && typeof(byte[]) != type)
					value = ReadArray(child, attrs, type.GetElementType());
				else if (null != typeWrapper && typeWrapper != type)
					value = ReadWrapped(child, current, typeWrapper);
				else
					value = ReadElement(child, current, type);
				if (ReferenceEquals(value, current))
					return;
			}

			if (null == prop)
				((FieldInfo)member).SetValue(target, value);
			else
				prop.SetValue(target, value, null);
		}

		private static Array ReadArray(XmlElement element, XmlAttributes attrs, Type typeItem)
		{
			List<object> lst = new List<object>();
			foreach (XmlNode node in element.ChildNodes)
			{
				XmlElement item = node as XmlElement;
				if (null == item || KeyNodeName == item.Name)
					continue;

				Type typeWrapper = null;
				foreach (XmlArrayItemAttribute attr in attrs.XmlArrayItems)
				{
					Type typeAttr = null == attr.Type ? typeItem : attr.Type;
					if ((string.IsNullOrEmpty(attr.ElementName) ? typeAttr.Name : attr.ElementName) == item.Name)
					{
						typeWrapper = typeAttr;
						break;
					}
				}
				if (null != typeWrapper && typeWrapper != typeItem)
					lst.Add(ReadWrapped(item, null, typeWrapper));
				else
					lst.Add(ReadElement(item, null, typeItem));
			}

			Array arr = Array.CreateInstance(typeItem, lst.Count);
			for (int i = 0; i < lst.Count; i++)
				arr.SetValue(lst[i], i);
			return arr;
		}

		/// <summary>
		/// An element written by an AbstractXmlSerializer with a type is read as the object inside
		/// it; any other wrapper reads itself and gives its Data.
		/// </summary>
		private static object ReadWrapped(XmlElement element, object current, Type typeWrapper)
		{
			string strType = element.GetAttribute("type");
			if (!string.IsNullOrEmpty(strType) && IsAbstractXmlSerializer(typeWrapper))
			{
				foreach (XmlNode node in element.ChildNodes)
				{
					XmlElement inner = node as XmlElement;
					if (null != inner && KeyNodeName != inner.Name)
						return ReadElement(inner, current, Type.GetType(strType, true));
				}
			}

			object wrapper = Deserialize(element, typeWrapper);
			PropertyInfo data = typeWrapper.GetProperty("Data");
			return null == data ? wrapper : data.GetValue(wrapper, null);
		}

		private static bool IsAbstractXmlSerializer(Type type)
		{
			for (Type t = type; null != t; t = t.BaseType)
			{
				if (t.IsGenericType && typeof(AbstractXmlSerializer<>) == t.GetGenericTypeDefinition())
					return true;
			}
			return false;
		}

		private static object Deserialize(XmlElement element, Type type)
		{
			return GetSerializer(type, element.Name).Deserialize(new XmlNodeReader(element));
		}

		/// <summary>
		/// One serializer for each type and root name: a serializer made with a root attribute
		/// builds an assembly of its own that is never unloaded.
		/// </summary>
		internal static XmlSerializer GetSerializer(Type type, string strRootName)
		{
			string strKey = type.AssemblyQualifiedName + "|" + strRootName;
			XmlSerializer ser;
			if (!g_dicSerializer.TryGetValue(strKey, out ser))
			{
				ser = new XmlSerializer(type, new XmlRootAttribute(strRootName));
				g_dicSerializer.Add(strKey, ser);
			}
			return ser;
		}

		/// <summary>
		/// The public fields and read-write properties that XmlSerializer writes, base class first;
		/// a member hidden or overridden in a subclass counts once.
		/// </summary>
		private static List<MemberInfo> GetXmlMembers(Type type)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			List<MemberInfo> lst = new List<MemberInfo>();
			HashSet<string> names = new HashSet<string>();
			for (Type t = type; null != t; t = t.BaseType)
			{
				List<MemberInfo> level = new List<MemberInfo>();
				foreach (PropertyInfo prop in t.GetProperties(flags))
				{
					if (0 == prop.GetIndexParameters().Length && null != prop.GetGetMethod() && null != prop.GetSetMethod() && names.Add(prop.Name))
						level.Add(prop);
				}
				foreach (FieldInfo field in t.GetFields(flags))
				{
					if (!field.IsInitOnly && names.Add(field.Name))
						level.Add(field);
				}
				lst.InsertRange(0, level);
			}
			return lst;
		}
	}
}
