/*
 * PropertyDocumentBase is the untyped base for property documents. It keeps a dictionary of design
 * variables, a session override and a list of owned objects. It also keeps a list of documents
 * that reference this one, and the document can close only while that list is empty. The path and
 * stream overloads of Save and Load open or wrap a stream and hand the work to the abstract
 * TextWriter and TextReader versions. Add accepts only DesignVariable objects and puts them in the
 * dictionary. After a successful add it links the object, listens for its destruction and raises a
 * child-added event for navigator items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using IXRANEX.Managed.Utility;
using IXRANEX.Managed.History;
using IXRANEX.Managed;
using IXRANEX.Managed.Collections;
using static IXRANEX.Managed.Unit;
using IXRANEX.Managed.Operation;

namespace IXRANEX.Managed
{
    public abstract class PropertyDocumentBase : Document, IPropertyDocument, IUnitChange, IPropertyGridInfo, IXMLFormatable
    {
        #region Member Fields
        /// <summary>
        /// Documents that currently use this one. CanClose is true only while this list is empty.
        /// </summary>
        private List<Document> m_lstReferenceDoc;

        /// <summary>
        /// The override is not serialized. It is created in the constructor and can be swapped
        /// through SetDocumentSessionOverride.
        /// </summary>
        [NonSerialized]
        private SessionOverride m_override;

        /// <summary>
        /// Owned slot for the design variables. AddImpl adds to it and FindLocal searches it.
        /// </summary>
        private Child<NamedObjectDictionary<DesignVariable>, LinkContainer.None> dicDesignVariables;

        #endregion
        #region Abstract Member
        protected abstract Property UntypedProperty {get;set;}
        protected abstract Type PropertyType { get; }
        protected abstract ObjectBase UntypedPropertyOwner{get;}

        /// <summary> 
        /// 프로퍼티 문서를 저장하는 함수.
        /// 프로퍼티 문서를 특정 스트림에 출력해준다. 
        /// 스트림은 파일이거나, 메모리가 될 수 있다.
        /// </summary>
        /// <param name="writer">출력 스트림</param>
        public abstract void Save(TextWriter writer);
        /// <summary>
        /// 특정 스트림의 내용을 프로퍼티 문서로 불러온다. 
        /// 스트림은 파일이거나, 메모리가 될 수 있다.
        /// </summary>
        /// <param name="reader">입력 스트림</param>
        public abstract void Load(TextReader reader);
        #endregion

        #region Constructor & Destructor
        protected PropertyDocumentBase()
        {
            this.dicDesignVariables = new Child<NamedObjectDictionary<DesignVariable>, LinkContainer.None>(this);
            this.dicDesignVariables.Object = new NamedObjectDictionary<DesignVariable>();

            // The override uses a proxy setup and has the kernel session turned off. Load installs
            // it globally while a document is being read.
            m_override = new SessionOverride();
            m_override.set_Proxy("ProxyVMObject", "ProxyDummy");
            m_override.UseKernelSession = false;

            // OwnedList is created here so OnPostAdd and the finalizer can use it from the start.
            OwnedList = new List<Link<ObjectBase, LinkContainer.None, LinkContainer.None, LinkContainer.None>>();

            m_lstReferenceDoc = new List<Document>();
        }
        /// <summary>
        /// The finalizer destroys every owned object and clears its link. It iterates over a copy
        /// of the list, so changes to the list during destruction do not disturb the loop.
        /// </summary>
        ~PropertyDocumentBase()
        {
            Link<ObjectBase, LinkContainer.None, LinkContainer.None, LinkContainer.None>[] arrLinks =
                OwnedList.ToArray();
            foreach (Link<ObjectBase, LinkContainer.None, LinkContainer.None, LinkContainer.None> link in arrLinks)
            {
                link.Object.DestroyObject();
                link.Object = null;
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Load checks this flag to decide whether to notify children after an update.
        /// </summary>
        public bool Reload { get; set; } = false;
        public override sealed bool Modified { get; set; } = false;
        Property IPropertyDocument.Property
        {
            get
            {
                return UntypedProperty;
            }
        }
        ObjectBase IPropertyDocument.PropertyOwner
        {
            get
            {
                return UntypedPropertyOwner;
            }
        }
        NamedObjectDictionary<DesignVariable> IPropertyDocument.DesignVariables
        {
            get { return dicDesignVariables.Object; }
        }
        public override SessionOverride DocumentSessionOverride
        {
            get
            {
                return m_override;
            }
        }
        /// <summary>
        /// Write-only. It replaces the override that DocumentSessionOverride returns and that Load
        /// installs.
        /// </summary>
        public SessionOverride SetDocumentSessionOverride
        {
            set 
            { 
                m_override = value;
            }
        }
        #endregion

        #region Relationship
        /// <summary> 
        /// 이 프로퍼티와 관련된 다른 문서들의 컬렉션.
        /// </summary>
        /// <remarks>
        /// 이 프로퍼티를 사용하는 여러 모듈들이 생성하는 문서 객체를 관리한다.
        /// </remarks>
        public List<Link<ObjectBase, LinkContainer.None, LinkContainer.None, LinkContainer.None>> OwnedList { get; private set; }
        #endregion

        #region IPropertyDocument Members
        /// <summary>
        /// The writer is closed in finally, so the file is released even when Save throws.
        /// </summary>
        public sealed override void Save(string strPath)
        {
            TextWriter fp = new StreamWriter(strPath);
            try
            {
                Save(fp);
            }

            finally
            {
                fp.Close();
            }
        }

        /// <summary>
        /// XML 파일 형식으로 프로퍼티 문서를 출력하는 함수.
        /// </summary>
        /// <param name="writer">xml파일로의 XmlWriter</param>
        /// <param name="ob">xml serialize하고자 하는 객체</param>
        /// <param name="strElementName">해당 xml element이름</param>
        protected static void SerializeObj<T>(System.Xml.XmlWriter writer, T ob, string strElementName)
        {
            System.Xml.Serialization.XmlSerializer ser = Serialization.GetSerializer(ob.GetType(), strElementName);
            ser.Serialize(writer, ob);
        }
        /// <summary> 
        /// XML 파일 형식에서 프로퍼티 문서로 불러오는 함수.
        /// </summary>
        /// <param name="reader">xml파일로의 XmlReader</param>
        /// <param name="strElementName">xml element이름</param>
        /// <param name="type">serialize된 객체 타입</param>
        /// <typeparam name="T">serialize에서 형변환할 타입</typeparam>
        /// <returns>변경된 객체</returns>
        protected static T DeserializeObj<T>(System.Xml.XmlReader reader, string strElementName, System.Type type)
        {
            System.Xml.Serialization.XmlSerializer ser = Serialization.GetSerializer(type, strElementName);
            return (T)ser.Deserialize(reader);
        }

        /// <summary>
        /// The StreamWriter is flushed but not closed, so the caller's stream stays open.
        /// </summary>
        public void Save(Stream stream)
        {
            StreamWriter streamWriter = new StreamWriter(stream);
            Save(streamWriter);
            streamWriter.Flush();
        }
        /// <summary>
        /// The file reader is closed in finally, also when Load throws.
        /// </summary>
        public void Load(string strPath)
        {
            TextReader fp = new StreamReader(strPath);
            try
            {
                Load(fp);
            }
            finally
            {
                fp.Close();
            }
        }
        /// <summary>
        /// Wraps the stream without closing it afterwards.
        /// </summary>
        public void Load(Stream stream)
        {
            Load(new StreamReader(stream));
        }

        protected sealed override void SetUnit(Unit unit)
        {
            base.SetUnit(unit);
        }

        public sealed override bool CanClose
        {
            get
            {
                return 0 == m_lstReferenceDoc.Count;
            }
        }

        /// <summary>
        /// The change event is raised before the list is changed. Adding a document already in the
        /// list leaves it unchanged but still raises the event.
        /// </summary>
        public void AddReferenceDocument(Document docReference)
        {
            this.DocumentSimpleValueModifiedForRefDoc();

            if (!m_lstReferenceDoc.Contains(docReference))
                m_lstReferenceDoc.Add(docReference);
        }
        /// <summary>
        /// A document not in the list is only traced, but the change event has already been raised.
        /// </summary>
        public void RemoveReferenceDocument(Document docReference)
        {
            this.DocumentSimpleValueModifiedForRefDoc();

            if (!m_lstReferenceDoc.Remove(docReference))
                Log.Trace("Related document not found.");
        }

        /// <summary>
        /// The name is first passed to INamedImpl.EnsureLocalName, and the lookup covers only the
        /// design variable dictionary.
        /// </summary>
        public override ObjectBase FindLocal(string strName)
        {
            INamedImpl.EnsureLocalName(strName);
            return dicDesignVariables.Object.FindLocal(strName);
        }

        /// <summary>
        /// An ArgumentException from AddImpl, including ArgumentNullException for a null object, is
        /// shown in an error box and stops the add before OnPostAdd. Other exceptions, such as a
        /// failed DesignVariable cast, go on to the caller.
        /// </summary>
        public sealed override void Add(ObjectBase obj)
        {
            try
            {
                AddImpl(obj);
            }
            catch (ArgumentException e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, Resource.GetText("ID_CAPTION_ERROR"), 
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }            
            OnPostAdd(obj);
        }

        /// <summary>
        /// Links the object to this document and subscribes to its OnDestroy. The child-added event
        /// is raised only for objects that implement INavigatorItem.
        /// </summary>
        protected virtual void OnPostAdd(ObjectBase ob)
        {
            this.OwnedList.Add(new Link<ObjectBase, LinkContainer.None, LinkContainer.None, LinkContainer.None>(this, ob));
            ob.OnDestroy += OnChildDestroied;

            INavigatorItem navItem = ob as INavigatorItem;
            if (null != (object)navItem)
            {
                DocumentEventArgs args = 
                    new DocumentEventArgs(
                        navItem.GetModelNavigatorInformation());
                raise_OnChildAdded(ob, args);
            }
        }

        protected virtual void AddImpl(ObjectBase obj)
        {
            if (null == (object)obj) 
                throw new ArgumentNullException();

            // The modification event is raised before the dictionary changes, then the object is
            // cast and added; a non-DesignVariable throws InvalidCastException.
            DocumentLinkChildModifiedEvent.DocumentLinkChildModified(this, this, "dicDesignVariables");
            dicDesignVariables.Object.Add((DesignVariable)obj);
        }

        /// <summary>
        /// Returns normally for DesignVariable and its subclasses and throws for every other type.
        /// </summary>
        public override void IsTypeSupported(Type type)
        {
            if (typeof(DesignVariable) == type || type.IsSubclassOf(typeof(DesignVariable)))
                return;

            throw new System.Exception("IsTypeSupported Exception in PropertyDocument.");
        }

        #region View-관련
        /// <summary>
        /// The window handle is not used. The returned view has empty Close and Resize methods.
        /// </summary>
        public override IXRANEX.Managed.View CreateView(nuint hWnd)
        {
            return new View(this);
        }

        private class View : IXRANEX.Managed.View
        {
            public View(PropertyDocumentBase doc) : base(doc)
            { }

            public override void Close()
            {
            }

            public override void Resize(int nWidth, int nHeight)
            {
            }
        }
        #endregion

        /// <summary>
        /// Public entry that runs the protected OnPostMakeDocument with the given creation info.
        /// </summary>
        public void TriggerPostMakeDocument(PropertyDocCreateInfo info)
        {
            OnPostMakeDocument(info);
        }
        protected override void OnPostMakeDocument(DocCreateInfo info)
        {
            base.OnPostMakeDocument(info);
        }

        /// <summary>
        /// The value sent is a copy of the list taken before the caller changes it, so the event
        /// carries the list as it was.
        /// </summary>
        private void DocumentSimpleValueModifiedForRefDoc()
        {
            List<Document> value = new List<Document>(m_lstReferenceDoc);

            DocumentSimpleValueModifiedEvent<List<Document>>.
            DocumentSimpleValueModified(this, this, "m_lstReferenceDoc", value);
        }
        #endregion

        void IUnitChange.ChangeUnit(Unit unit)
        {
            SetUnit(unit);
        }

        public override void GetData(System.Xml.XmlNode writer)
        {
            base.GetData(writer);
        }

        public override void SetData(System.Xml.XmlNode reader)
        {
            base.SetData(reader);
        }

    }
}
