/*
 * PropertyDocument is a document whose content is one FilePropertyOwner<TProp>, kept in an owned
 * child slot. Save serializes the owner with XmlSerializer into memory and removes the
 * serializer's own XML declaration. It then rebuilds the text as a DOM with a utf-8 declaration,
 * strips key nodes and writes it indented. Load parses the text and writes the keys of the live
 * owner, property and matching children into the DOM. It then updates the owner from the XML, and
 * if that update fails the previous owner is put back. A fresh owner is created and initialized
 * when the document is first made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static IXRANEX.Managed.Unit;
using System.Xml.Serialization;
using System.IO;
using IXRANEX.Managed.Collections;
using IXRANEX.Managed.Utility;
using IXRANEX.Managed.Operation;
using IXRANEX.Managed;

namespace IXRANEX.Managed
{
    public abstract class PropertyDocument<TProp> : PropertyDocumentBase 
        where TProp : Property, IFileProperty, new()
    {        
        #region Member Fields

        /// <summary>
        /// This is the only place the owner is stored. Property, FilePropertyOwner and
        /// UntypedPropertyOwner all read through this slot, and Load may put a new owner object
        /// into it.
        /// </summary>
        private Child<FilePropertyOwner<TProp>, LinkContainer.None> m_prop;
        #endregion

        #region Constructor & Destructor
        protected PropertyDocument()
        {
            m_prop = new Child<FilePropertyOwner<TProp>, LinkContainer.None>(this);
        }
        #endregion

        #region Properties
        public TProp Property
        {
            get
            {
                return m_prop.Object.Property;
            }
            private set
            {
                m_prop.Object.Property = value;
            }
        }
        protected override Property UntypedProperty
        {
            get
            {
                return Property;
            }
            set
            {
                // The untyped setter casts to TProp, so a Property of another type throws
                // InvalidCastException here.
                Property = (TProp)value;
            }
        }

        protected override ObjectBase UntypedPropertyOwner
        {
            get { return m_prop.Object; }
        }
        public FilePropertyOwner<TProp> FilePropertyOwner
        {
            get { return m_prop.Object; }
        }

        protected override Type PropertyType
        {
            get
            {
                return typeof(TProp);
            }
        }
        #endregion

        #region IPropertyDocument Members
        public override void Save(TextWriter writer)
        {
            // With no owner nothing is written to the writer.
            if (null == (object)m_prop.Object) return;

            MemoryStream memStm = new MemoryStream();

            System.Type type = m_prop.Object.GetType();
            // The serializer is chosen from the owner's runtime type, with the TProp type name
            // passed as the element name argument.
            XmlSerializer ser = Serialization.GetSerializer(type, PropertyType.Name);
            ser.Serialize(memStm, m_prop.Object);
            memStm.Seek(0, SeekOrigin.Begin);

            TextReader reader = new StreamReader(memStm);
            System.Xml.XmlDocument dom = new System.Xml.XmlDocument();
            string strContents = reader.ReadToEnd();

            // Remove xml declaration
            int[] ar = new int[2];
            // Only the first "<?" and the first "?>" are looked up. Example: for text starting
            // with <?xml version="1.0"?>, ar[0] is 0 and ar[1] is 19, so the substring of length
            // 19+2-0 = 21 is the whole declaration. Replace then removes every copy of it.
            ar[0] = strContents.IndexOf("<?");
            ar[1] = strContents.IndexOf("?>");
            if (ar[0] >= 0 && ar[1] >= 0 && ar[1] > ar[0])
            {
                string str = strContents.Substring(ar[0], ar[1] + 2 - ar[0] );
                strContents = strContents.Replace(str, string.Empty);
                strContents = strContents.Trim();
            }
            dom.LoadXml(strContents);
                
            // A new declaration is added with utf-8 as its encoding, so the output states that
            // encoding whatever the serializer wrote.
            System.Xml.XmlDeclaration decl = dom.CreateXmlDeclaration("1.0", null, null);
            decl.Encoding = "utf-8";

            dom.InsertBefore(decl, dom.DocumentElement);
            // Key nodes are removed after the DOM is built, so they are not written out.
            Serialization.EliminateKeyNode(dom.DocumentElement);

            System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(writer);
            xmlWriter.Formatting = System.Xml.Formatting.Indented;
            dom.WriteContentTo(xmlWriter);
        }
        /// <summary>
        /// The document override is installed globally for the whole load, and the previous one is
        /// restored in finally. Reload is reset after every load, whether it succeeds or fails; a
        /// failure is thrown on to the caller.
        /// </summary>
        public override void Load(TextReader reader) 
        {
            // Trick : 사용자 문서에서 참조하도록 Global Override설정
            SessionOverride savedOverride = OperationBase.GlobalOverride;
            try
            {
                // The document's override is installed before any XML is read, so everything built
                // during the update runs under it.
                OperationBase.GlobalOverride = DocumentSessionOverride;

                string buff = reader.ReadToEnd();
                System.Xml.XmlDocument dom = new System.Xml.XmlDocument();
                // With XmlResolver set to null, the DOM does not resolve external resources while
                // parsing.
                dom.XmlResolver = null;
                dom.LoadXml(buff);

                // Live children are matched to the saved child nodes before the update, so keys
                // are already in the DOM when UpdateContents runs.
                AdjustChilds(dom);
                // The owner's key is written at the root ("."), and the property's key under the
                // Property node. This lets the update find the existing objects by key.
                Serialization.EnsureGetKeyNode(dom.DocumentElement, this.FilePropertyOwner.Key, ".");

                // Keys
                Serialization.EnsureGetKeyNode(dom.DocumentElement, this.Property.Key, "Property");

                TextReader memReader = new StringReader(dom.InnerXml);
                System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(memReader);

                // MakeFilePropertyOwner
                FilePropertyOwner<TProp> propOld = FilePropertyOwner;

                try
                {
                    // UpdateContents is given the current owner and the XML carrying its keys, and
                    // the result becomes the new owner.
                    m_prop.Object = (FilePropertyOwner<TProp>)ObjectBase.UpdateContents(xmlReader, m_prop.Object, PropertyType.Name);

                    // iterate childs of property and raise update event if Reload is true (bug fix.)
                    if (this.Reload)
                    {
                        // Children of the new owner are notified with Changed only when Reload is
                        // set.
                        foreach (ObjectBase ob in this.FilePropertyOwner.Childs)
                        {
                            ob.raise_OnUpdate(ob, new LinkEventArgs(NotifyReason.Changed));
                        }
                    }
                }
                catch (System.Exception)
                {
                    // Any failure during the update or the notifications puts the previous owner
                    // back before the exception goes on.
                    m_prop.Object = propOld;
                    throw;
                }
            }
            catch (System.Xml.XmlException e)
            {
                // An XML syntax error shows a message box and is thrown again. Other exceptions
                // are logged to trace with their stack and thrown again.
                System.Windows.Forms.MessageBox.Show("Xml syntax is incorrect");
                throw e; // kernel에서 caughtable 하게.
            }
            catch (System.Exception e)
            {
                Log.Trace(e.Message);
                System.Diagnostics.Trace.WriteLine(e.StackTrace);
                throw;
            }
            finally
            {
                OperationBase.GlobalOverride = savedOverride;
                Reload = false;
            }
        }

        /// <summary>
        /// Each saved Childs/Child node is matched to a live child. The saved type attribute, up to
        /// its first comma, must equal the child's FullName, and the text of the TypeName/Name node
        /// must equal the child's Name. A matched node gets the child's key and the child is
        /// recorded as found, and every live child left unmatched is destroyed. Example: live
        /// children A and B with a file holding only A means A is keyed and B is destroyed.
        /// </summary>
        private void AdjustChilds(System.Xml.XmlDocument dom)
        {
            ObjectBase[] childs = this.FilePropertyOwner.Childs;
            if (null != childs)
            {
                List<ObjectBase> found = new List<ObjectBase>();

                System.Xml.XmlNodeList nodeList = dom.DocumentElement.SelectNodes("Childs/Child");
                foreach (System.Xml.XmlNode child in nodeList)
                {
                    foreach (ObjectBase ob in childs)
                    {
                        INamed named = (INamed)ob;

                        // A Child node without a type attribute, or a matching type with no Name
                        // node, throws here; Load logs that exception and throws it on.
                        string chekcTypeName = child.Attributes.GetNamedItem("type").Value;  // 저장파일에 저장된 타입
                        if (chekcTypeName.Split(',')[0] == ob.GetType().FullName)
                        {
                            System.Xml.XmlNode nameNode = child.SelectSingleNode(ob.GetType().Name + "/Name");
                            string strTestName = nameNode.InnerText;
                            if (strTestName == named.Name)
                            {
                                Serialization.EnsureGetKeyNode(child, ob.Key, ob.GetType().Name);

                                found.Add(ob);
                                break;
                            }
                        }

                    }

                    // When the number of saved nodes differs from the number of live children,
                    // each node is also passed to EnsureGetKeyNode with a zero key under its first
                    // child node's name.
                    if (childs.Length != nodeList.Count)
                        Serialization.EnsureGetKeyNode(child, UIntPtr.Zero, child.ChildNodes[0].Name);
                }

                // One ObjectMatch is reused: m_ob is set before each Exists call, so Match
                // compares every found entry with the current child.
                ObjectMatch pred = new ObjectMatch();
                foreach (ObjectBase ob in childs)
                {
                    pred.m_ob = ob;
                    if (!found.Exists(pred.Match))
                        ob.DestroyObject();
                }
            }
        }
        #endregion

        protected override void OnPostMakeDocument(DocCreateInfo docCreateInfo)
        {
            base.OnPostMakeDocument(docCreateInfo);
            // The owner created here replaces whatever the slot held and is initialized with the
            // document's initial unit factor.
            m_prop.Object = new FilePropertyOwner<TProp>();
            m_prop.Object.Initialize(InitialConvertFactor);
        }
    }

    /// <summary>
    /// Holds the object to compare against, so its Match method can be passed to List.Exists as a
    /// predicate.
    /// </summary>
    internal class ObjectMatch
    {
        public ObjectBase m_ob;
        public bool Match(ObjectBase ob)
        {
            // Objects count as the same when their keys are equal as unsigned native integers.
            return (nuint)m_ob.Key == (nuint)ob.Key;
        }
    }
}
