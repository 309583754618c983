/*
 * Provides the abstract base for named entities that each own one Property through a serializable
 * link, plus a generic subclass that creates a Property of a fixed type. The Name setter sends a
 * rename notification and an update event, and restores the old name if an update handler throws.
 * The nested LinkProperty hooks an inline property's add and remove handlers and its container
 * onto the entity. For a property stored in its own file, it records a reference between the
 * documents instead. Navigator XML, template read and write, and serialization all branch on
 * whether the property is file-backed: undo and redo store only the object key, while save and
 * load store a relative path or the property itself.
 */
namespace IXRANEX.Managed
{
    using History;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Xml;
    using System.Xml.Serialization;
    using Utility;

    /// <summary>
    /// Holds the name, comment and property link of an entity; both constructors create m_property
    /// before returning, and it is serialized through LinkProperty's own GetObjectData.
    /// </summary>
    [Serializable]
    public abstract class EntityBase : ContainerObject<EntityEventCore>, INamed, IEnable, IPropertyHelper, IDocumentOwner, INavigatorItem, IVisible, IMultiChangable
    {
        #region Serializable Fileds

        /// <summary>
        /// Backing field for Name; SetOldNameWithNewEntity writes it directly, so no events fire
        /// there.
        /// </summary>
        private string m_strName;

        private string m_strComment;

        /// <summary>
        /// Link to the owned Property; whether its target implements IFileProperty decides most
        /// branches in this class.
        /// </summary>
        private LinkProperty m_property;

        #endregion

        public string Name
        {
            get
            {
                return m_strName;
            }
            set
            {
                // Equal names, including both null, need no work.
                if (m_strName == value)
                    return;

                // Null and empty count as the same name, so changing one to the other fires
                // nothing.
                if (string.IsNullOrEmpty(m_strName) && string.IsNullOrEmpty(value))
                    return;

                // The rename notification goes out only when a previous name existed and before
                // the field changes, so naming from the constructor stays silent.
                if (!string.IsNullOrEmpty(m_strName))
                {
                    ObjectBaseNameModifiedEvent.ObjectBaseNameModified(this, m_strName, value);
                }

                string strPrev = m_strName;
                m_strName = value;

                try
                {
                    // The update event needs a nonempty previous name, a non-null new name and a
                    // document; renaming "A" to null stores null but raises nothing.
                    if (null != strPrev && 0 != strPrev.Length)
                        if (null != m_strName)
                            if (null != Document)
                                base.raise_OnUpdate(this, new NameChangedEventArgs(strPrev));
                }
                catch (Exception)
                {
                    // If an update handler throws, the previous name is put back before
                    // rethrowing, so the field matches what it was before the call.
                    m_strName = strPrev;
                    throw;
                }
            }
        }

        public string FullName
        {
            get
            {
                return INamedImpl.GetFullName(this);
            }
        }

        public string NonSymmetricName
        {
            get
            {
                return INamedImpl.GetNonSymmetricName(this.Name);
            }
        }

        public virtual bool Enabled
        {
            get
            {
                return IEnableImpl.GetEnabled(this);
            }
            set
            {
                IEnableImpl.SetEnabled(this, value);
            }
        }

        protected EntityBase()
            : base()
        {
            m_property = new LinkProperty(this);
        }

        /// <summary>
        /// Name is assigned before m_property exists; this is possible because the previous name is
        /// null, so the setter skips both notifications and the event path.
        /// </summary>
        protected EntityBase(string strName)
        {
            Name = strName;
            m_property = new LinkProperty(this);
        }

        public override void Initialize(Unit.ConvertFactor factor)
        {
            base.Initialize(factor);
        }

        /// <summary>
        /// Copies the old entity's name straight into the new entity's field, bypassing the Name
        /// setter; either cast throws InvalidCastException if the argument is not an EntityBase.
        /// </summary>
        public sealed override void SetOldNameWithNewEntity(ObjectBase obNew, ObjectBase obOld)
        {
            EntityBase obNewEntity = (EntityBase) obNew;
            EntityBase obOldEntity = (EntityBase) obOld;
            obNewEntity.m_strName = obOldEntity.m_strName;
        }

        public string Comment
        {
            get
            {
                return m_strComment;
            }
            set
            {
                // The object is marked modified before the new text is stored; assigning the same
                // text does nothing.
                if (value != m_strComment)
                {
                    this.SetModified();

                    m_strComment = value;
                }
            }
        }

        /// <summary>
        /// XML serialization of the property goes through PropertyXmlSerializer via this untyped
        /// view of the IPropertyHelper slot.
        /// </summary>
        [XmlElement("Property", typeof(PropertyXmlSerializer))]
        public Property UntypedProperty
        {
            get
            {
                return ((IPropertyHelper) this).Property;
            }
            set
            {
                ((IPropertyHelper) this).Property = value;
            }
        }

        /// <summary>
        /// True only when a property is linked and it implements IFileProperty, meaning it lives in
        /// a separate property document.
        /// </summary>
        protected bool IsFileProperty
        {
            get
            {
                if (null == m_property.Object)
                    return false;
                else
                    return (null != m_property.Object as IFileProperty);
            }
        }

        /// <summary>
        /// Target that the UpdateProperty builder subscribes; it casts the sender to Property and
        /// forwards to the overridable OnUpdatePropertyImpl.
        /// </summary>
        public void PropertyRequestUpdate(object obj, LinkEventArgs arg)
        {
            OnUpdatePropertyImpl((Property)obj, arg);
        }

        public virtual void OnDeserializationForAttribute()
        {
        }

        protected virtual void OnUpdatePropertyImpl(Property prop, LinkEventArgs arg)
		{
		}

        /// <summary>
        /// Before the link is destroyed, the file property's document is unregistered as a
        /// dependent of this entity's document, undoing the registration made in
        /// LinkAddedToDocument.
        /// </summary>
        public override void LinkRequestDestroy(object objNotifier, LinkEventArgs arg)
        {
            if (IsFileProperty)
            {
                if (null != Document)
                    if (null != UntypedProperty)
                        if (null != ((IFileProperty) UntypedProperty).PropertyDocument)
		                     ((IRelatedDocument)Document).UnregisterDependentDocument( ((IFileProperty)UntypedProperty).PropertyDocument);
            }

            base.LinkRequestDestroy(objNotifier, arg);
        }

        #region INavigatorItem Member

        /// <summary>
        /// Builds an EntityInfo root element and returns its XML, or returns null when
        /// GetModelNavigatorInformationImpl rejects the entity, for example because it has no name.
        /// </summary>
        string INavigatorItem.GetModelNavigatorInformation()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("EntityInfo");
            doc.AppendChild(root);

            if (GetModelNavigatorInformationImpl(doc, root, true))
                return doc.OuterXml;

            return null;
        }

        bool INavigatorItem.GetModelNavigatorInformationImpl(XmlDocument xmlDom, XmlElement xmlEle, bool bHasChild)
        {
            return GetModelNavigatorInformationImpl(xmlDom, xmlEle, bHasChild);
        }

        /// <summary>
        /// Writes name, full_name, type, use_name and key attributes and returns false at the first
        /// empty name, full name or type, leaving any attributes already set.
        /// </summary>
        bool INavigatorItem.GetModelNavigatorInformationBase(XmlDocument xmlDom, XmlElement xmlEle, bool bHasChild)
        {
            string strType = GetType().ToString();
            if (this.Name == null || this.Name.Equals(string.Empty))
                return false;
            xmlEle.SetAttribute("name", this.Name);

            if (this.FullName == null || this.FullName.Equals(string.Empty))
                return false;
            xmlEle.SetAttribute("full_name", this.FullName);

            if (strType == null || strType.Equals(string.Empty))
                return false;
            xmlEle.SetAttribute("type", strType);
            xmlEle.SetAttribute("use_name", "name");

            // The key is "0x" followed by uppercase hex, so key 255 becomes "0xFF".
            string strKey = "0x" + this.Key.ToUInt64().ToString("X");
            if (strKey == null || strKey.Equals(string.Empty))
                return false;
            xmlEle.SetAttribute("key", strKey);

            // Entities that carry the AttributeNotDeleteFromNavigator attribute are marked
            // not_delete.
            if (null != Attributes)
                if (Attributes.ContainsKey("AttributeNotDeleteFromNavigator"))
                {
                    xmlEle.SetAttribute("not_delete", "0x0");
                }
            return true;
        }

        /// <summary>
        /// Builds a smaller EntityInfo with only name, type and key, without the empty-value checks
        /// of the full navigator info.
        /// </summary>
        string INavigatorItem.GetModelNavigateorRenameRemoveInfo()
        {
            string strType = GetType().ToString();
            string strKey = "0x" + this.Key.ToUInt64().ToString("X");

            XmlDocument QueryForRenameRemove = new XmlDocument();
            XmlNode root = QueryForRenameRemove.CreateElement("EntityInfo");
            QueryForRenameRemove.AppendChild(root);
            QueryForRenameRemove.DocumentElement.SetAttribute("name", this.Name);
            QueryForRenameRemove.DocumentElement.SetAttribute("type", strType);
            QueryForRenameRemove.DocumentElement.SetAttribute("key", strKey);

            return QueryForRenameRemove.OuterXml;
        }

        /// <summary>
        /// Override point for subclasses that add attributes or child elements; by default it
        /// writes only the base attributes.
        /// </summary>
        protected virtual bool GetModelNavigatorInformationImpl(XmlDocument xmlDom, XmlElement xmlEle, bool bHasChild)
        {
            return ((INavigatorItem)this).GetModelNavigatorInformationBase(xmlDom, xmlEle, bHasChild);
        }

        #endregion INavigatorItem Member

        /// <summary>
        /// When ob's name differs, an update is raised with ob's name passed as the previous name.
        /// The navigator entry is then refreshed through Document3D.ChildUpdate, and that cast
        /// fails if the document is another type.
        /// </summary>
        public override bool FixUp(ObjectBase ob)
        {
            if (((EntityBase)ob).Name != Name)
            {
                base.raise_OnUpdate(this,
                    new NameChangedEventArgs(((INamed)ob).Name));
            }

            INavigatorItem navigateItem = this as INavigatorItem;
            if (navigateItem != null)
            {
                if (Document != null)
                {
                    string navigatorInfo = navigateItem.GetModelNavigatorInformation();
                    if (navigatorInfo != null)
                        ((Document3D)Document).ChildUpdate((ObjectBase)navigateItem, navigatorInfo);
                }
            }
            return base.FixUp(ob);
        }

        #region IPropertyHelper Members

        Property IPropertyHelper.Property
        {
            get
            {
                return m_property.Object;
            }
            set
            {
                m_property.Object = value;
            }
        }

        #endregion

        /// <summary>
        /// Name lookup is delegated entirely to the property; with no property nothing is found.
        /// </summary>
        public override ObjectBase FindLocal(string strName)
        {
            if (UntypedProperty != null)
                return UntypedProperty.FindLocal(strName);
            return null;
        }

        /// <summary>
        /// Only a file property writes a PropertyFile element; inline properties write nothing.
        /// </summary>
        protected virtual void WriteTemplateImpl(XmlWriter writer)
        {
            IFileProperty fileProp = UntypedProperty as IFileProperty;
            if (null != fileProp)
            {
                if (Document is Document3D && !string.IsNullOrEmpty((Document as Document3D).TemplatePath))
                {
                    // TemplatePath may be relative, so it is first resolved against the document's
                    // folder, and the property path is then made relative to the template's
                    // folder.
                    string strPath = IXRANEX.Managed.Utility.Path.GetAbsolutePath((Document as Document3D).TemplatePath, System.IO.Path.GetDirectoryName(Document.FilePath));
                    writer.WriteElementString("PropertyFile", fileProp.GetRelativePath(System.IO.Path.GetDirectoryName(strPath)));
                }
                else
                {
                    writer.WriteElementString("PropertyFile", fileProp.GetRelativePath(System.IO.Path.GetDirectoryName(Document.FilePath)));
                }
            }
        }

        /// <summary>
        /// Reads back the PropertyFile element written by WriteTemplateImpl and switches the
        /// property to the one in that file, unless it already points there.
        /// </summary>
        protected virtual void ReadTemplateImpl(XmlReader reader)
        {
            reader.MoveToContent();
            if (reader.ReadToDescendant("PropertyFile"))
            {
                string strPath = reader.ReadElementString();
                // Relative paths are resolved against the folder of the owning document (of its
                // template when one is set, as WriteTemplateImpl wrote them), so
                // Document must already be set.
                string strDir = System.IO.Path.GetDirectoryName(Document.FilePath);
                if (Document is Document3D && !string.IsNullOrEmpty((Document as Document3D).TemplatePath))
                    strDir = System.IO.Path.GetDirectoryName(IXRANEX.Managed.Utility.Path.GetAbsolutePath((Document as Document3D).TemplatePath, strDir));
                string strAbsPath = IXRANEX.Managed.Utility.Path.GetAbsolutePath(strPath, strDir);

                IFileProperty fileProp = UntypedProperty as IFileProperty;
                // Paths are compared in upper case, so "C:\A\p.x" and "c:\a\P.X" count as the same
                // file and only the end element is consumed.
                if (fileProp != null && fileProp.AbsolutePath.ToUpper().CompareTo(strAbsPath.ToUpper()) == 0)
                {
                    reader.ReadEndElement();
                    return;
                }

                // The relative path and base folder go to TryOpen; if the result is not a property
                // document, the method returns without reading the end element.
                Document doc = Document.TryOpen(strPath, strDir, false);
                IPropertyDocument propDoc = doc as IPropertyDocument;
                if (propDoc == null)
                    return;

                UntypedProperty = propDoc.Property;

                reader.ReadEndElement();
            }
        }

        #region ILinkEvent Member

        /// <summary>
        /// On joining a document, the file property's document is registered as a dependent of this
        /// one, mirroring the unregistration in LinkRequestDestroy.
        /// </summary>
        public override void LinkAddedToDocument(object objNotifier, AddToDocEventArgs arg)
        {
            if (IsFileProperty)
                ((IRelatedDocument)Document).RegisterDependentDocument(
                    UntypedProperty.Document);
            base.LinkAddedToDocument(objNotifier, arg);
        }

        #endregion

        #region IDocumentOwner メンバ

        /// <summary>
        /// Reports the separate property document as owned so that callers collecting a document's
        /// files include it; inline properties add nothing.
        /// </summary>
        void IDocumentOwner.GetOwnedDocuments(System.Collections.Generic.LinkedList<Document> lstOwned)
        {
            if (IsFileProperty)
                lstOwned.AddLast(((IFileProperty)UntypedProperty).PropertyDocument);
        }

        #endregion

        /// <summary>
        /// After base deserialization, a property with an old-style event core has its core
        /// replaced through ReplaceProperty; any exception is only written to Trace, so loading
        /// continues.
        /// </summary>
        protected override void OnDeserialization(object sender)
        {
            try
            {
                base.OnDeserialization(sender);
                if (null != UntypedProperty)
                    if (UntypedProperty.IsOldEventCore())
                        m_property.ReplaceProperty(UntypedProperty.ReplaceEventCore());
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        #region IVisible Member

        [XmlIgnore()]
        public virtual Layer Layer
        {
            get
            {
                return IVisibleImpl.GetLayer(this);
            }
            set
            {
                IVisibleImpl.SetLayer(this, value);
            }
        }

        /// <summary>
        /// Entities report no face visibility unless a subclass overrides this.
        /// </summary>
        public virtual bool FaceVisible
        {
            get { return false; }
        }

        #endregion

        /// <summary>
        /// Builder the link uses to subscribe the owning entity's PropertyRequestUpdate to update
        /// notifications from the property.
        /// </summary>
        struct UpdateProperty : ILinkContainerEvent.ILinkEventBuilder
        {
            #region ILinkEventBuilder メンバ

            public EventHandler<LinkEventArgs> CreateLinkEvent(object obj)
            {
                return new EventHandler<LinkEventArgs>(((EntityBase)obj).PropertyRequestUpdate);
            }
            #endregion
        }

        /// <summary>
        /// Builder that routes destroy requests to the property's EntityRequestPropertyDestroy; it
        /// casts its argument to IProperty.
        /// </summary>
        struct DestroyedByParent : ILinkContainerEvent.ILinkEventBuilder
        {
            #region ILinkEventBuilder メンバ

            public EventHandler<LinkEventArgs> CreateLinkEvent(object obj)
            {
                return ((IProperty)obj).EntityRequestPropertyDestroy;
            }

            #endregion
        }

        /// <summary>
        /// Link from an entity to its Property, with custom serialization covering four cases: file
        /// or inline property, and undo/redo or save/load context.
        /// </summary>
        [Serializable]
        class LinkProperty : Link<Property, UpdateProperty, ObjectBase.None, DestroyedByParent>
        {
            /// <summary>
            /// In undo/redo contexts, the stored key is resolved back to a live object's event
            /// core, and key zero leaves the link empty. Otherwise a file property is reopened from
            /// its relative path, and an inline event core is read directly. The owner is restored
            /// in every case.
            /// </summary>
            protected LinkProperty(SerializationInfo info, StreamingContext context)
			{
                if (info.GetBoolean("IsFileProperty"))
                {
                    if (typeof(UndoRedoSerializeContext).IsInstanceOfType(context.Context))
                    {
                        nuint nKey = (nuint)info.GetUInt64("key");
                        if (UIntPtr.Zero != nKey)
                            m_obj = ObjectBase.GetObjectByKey(nKey).UntypedEventCore;
                    }
                    else
                    {
                        LoadSerializeContext loadContext =
                            (LoadSerializeContext)context.Context;
                        // The path is relative to the LoadSerializeContext folder, matching the
                        // SaveSerializeContext folder used when writing; a null document raises
                        // FileNotFoundException.
                        Document doc = Document.TryOpen(
                            info.GetString("Property"), loadContext.DirectoryName, false);
                        if (null == doc)
                            throw new FileNotFoundException();

                        m_obj = ((IPropertyDocument)doc).Property.UntypedEventCore;
                    }
                }
                else
                {
                    if (typeof(UndoRedoSerializeContext).IsInstanceOfType(context.Context))
                    {
                        nuint nKey = (nuint)info.GetUInt64("key");
                        if (UIntPtr.Zero != nKey)
                            m_obj = ObjectBase.GetObjectByKey(nKey).UntypedEventCore;
                    }
                    else
                    {
                        m_obj = (ObjectEventCore)info.GetValue("Property", typeof(ObjectEventCore));
                    }
                }
                m_objLinkOwner = (ILinkContainer)
                    info.GetValue("Owner", typeof(ILinkContainer));
            }

            /// <summary>
            /// Writes the IsFileProperty flag first so the constructor can pick its branch, then a
            /// key, a relative path or the event core itself, and finally the owner.
            /// </summary>
            [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
			protected override void GetObjectData(
                SerializationInfo info, StreamingContext context)
            {
                bool isFileProperty =
                    (null != Object as IFileProperty);
                info.AddValue("IsFileProperty", isFileProperty);

                if (isFileProperty)
                {
                    if (typeof(UndoRedoSerializeContext).IsInstanceOfType(context.Context))
                    {
                        // An empty link is stored as key 0, which the reading constructor treats
                        // as no property.
                        nuint nKey = 0;
                        ObjectBase obj = Object;
                        if (null != obj)
                            nKey = obj.Key;
                        info.AddValue("key", (ulong)nKey);
                    }
                    else
                    {
                        SaveSerializeContext saveContext =
                            (SaveSerializeContext)context.Context;
                        // Any context that is not undo/redo is cast to SaveSerializeContext; any
                        // other context type throws InvalidCastException.
                        info.AddValue("Property",
                            ((IFileProperty)Object).GetRelativePath(saveContext.DirectoryName));
                    }
                }
                else
                {
                    if (typeof(UndoRedoSerializeContext).IsInstanceOfType(context.Context))
                    {
                        nuint nKey = 0;
                        ObjectBase obj = Object;
                        if (null != obj)
                            nKey = obj.Key;
                        info.AddValue("key", (ulong)nKey);
                    }
                    else
                    {
                        info.AddValue("Property", m_obj);
                    }
                }

                info.AddValue("Owner", m_objLinkOwner);
            }

            #region serialize

            protected LinkProperty()
            {
            }

            #endregion

            public LinkProperty(ILinkContainer objParent)
                : base(objParent)
            {
            }

            public LinkProperty(ILinkContainer objParent, Property obj)
                : base(objParent, obj)
            {
            }

            /// <summary>
            /// Swaps the held event core directly, without unregistering or registering events;
            /// null is rejected.
            /// </summary>
            public void ReplaceProperty(PropertyEventCore coreNew)
            {
                if (null == coreNew)
                    throw new ArgumentNullException();
                m_obj = coreNew;
            }

            #region ライフサイクル

            /// <summary>
            /// For an inline property, removes its add and remove handlers from the entity and
            /// clears its container. For a file property, removes this entity's document from the
            /// property document's references. Both happen before base unregistration.
            /// </summary>
            protected override void UnregisterEvent(bool bBackup)
            {
                if (null != Object)
                {
                    Property prop = Object;
                    EntityBase obBase = (EntityBase)m_objLinkOwner;

                    if (!obBase.IsFileProperty)
                    {
                        obBase.OnAdded -= ((IProperty)prop).PropertyAddedToDocEventHandler;
                        obBase.OnRemoved -= ((IProperty)prop).PropertyRemovedFromDocEventHandler;
                        prop.SetContainer(null, bBackup);
                    }
                    else
                    {
                        if (null != ((ObjectBase)m_objLinkOwner).Document && null != ((IFileProperty)obBase.UntypedProperty).PropertyDocument)
                            ((IFileProperty)obBase.UntypedProperty).PropertyDocument.RemoveReferenceDocument(((ObjectBase)m_objLinkOwner).Document);
                    }
                }
                base.UnregisterEvent(bBackup);
            }

            /// <summary>
            /// Runs in the opposite order to UnregisterEvent: base registration first, then the
            /// entity hooks or the document reference.
            /// </summary>
            protected override void RegisterEvent(bool bBackup)
            {
                base.RegisterEvent(bBackup);

                if (null != Object)
                {
                    Property prop = Object;
                    EntityBase obBase = (EntityBase)m_objLinkOwner;

                    if (!obBase.IsFileProperty)
                    {
                        obBase.OnAdded += ((IProperty)prop).PropertyAddedToDocEventHandler;
                        obBase.OnRemoved += ((IProperty)prop).PropertyRemovedFromDocEventHandler;
                        prop.SetContainer(obBase, bBackup);
                    }
                    else
                    {
                        if (null != ((ObjectBase)m_objLinkOwner).Document && null != ((IFileProperty)obBase.UntypedProperty).PropertyDocument)
                            ((IFileProperty)obBase.UntypedProperty).PropertyDocument.AddReferenceDocument(((ObjectBase)m_objLinkOwner).Document);
                    }
                }
            }

            /// <summary>
            /// Only an inline property that asks for it through ClearChildInfoBeforeDeserialize
            /// clears its own child links, and base clearing runs only when a property is linked.
            /// </summary>
            protected override void ClearBeforeDeserialize()
            {
                if (null != Object)
                {
                    Property prop = Object;
                    EntityBase obBase = (EntityBase)m_objLinkOwner;

                    if (!obBase.IsFileProperty)
                    {
                        ILinkContainer linkContainer = prop;
                        if (null != prop && linkContainer.ClearChildInfoBeforeDeserialize)
                            linkContainer.ClearLinkBeforeDeserialize();
                    }
                    base.ClearBeforeDeserialize();
                }
            }

            #endregion

            #region  LinkedObj

            /// <summary>
            /// Adds the property, then its children: properties implementing
            /// ICheckLinkForCircularReferenceBeforeDeserialize are walked through base.LinkedObj,
            /// and others through the base link.
            /// </summary>
            protected override void GetChilds(HashSet<ILinkContainer> lstObjs)
            {
                if (null != Object)
                {
                    Property prop = Object;
                    if (null != prop)
                        lstObjs.Add(prop);

                    if (prop is ICheckLinkForCircularReferenceBeforeDeserialize)
                    {
                        base.LinkedObj.GetChilds(lstObjs);
                    }
                    else
                        base.GetChilds(lstObjs);
                }
            }

            /// <summary>
            /// Same walk as GetChilds but returning a list; with no property it returns an empty
            /// sequence.
            /// </summary>
            protected override IEnumerable<IObject> GetFirstDesignEntities()
            {
                if (null != Object)
                {
                    List<IObject> lst = new List<IObject>();

                    Property prop = Object;
                    if (null != prop)
                        lst.Add(prop);

                    if (prop is ICheckLinkForCircularReferenceBeforeDeserialize)
                    {
                        lst.AddRange(base.LinkedObj.GetFirstDesignEntities());
                    }
                    else
                        lst.AddRange(base.GetFirstDesignEntities());
                    return lst;
                }
                return Enumerable.Empty<ObjectBase>();
            }

            #endregion

            /// <summary>
            /// Only an inline property marks all its links modified; a file property, which belongs
            /// to its own document, is left unmarked.
            /// </summary>
            protected sealed override void SetModified()
            {
                if (null != Object && !IsFileProperty)
                    ((ILinkContainer)Object).SetModifiedAllLink();
            }

            public bool IsFileProperty
            {
                get
                {
                    if (null == Object)
                        return false;
                    else
                        return (null != Object as IFileProperty);
                }
            }
        }
    }

    /// <summary>
    /// Entity whose property has the fixed type TProperty; the new() constraint lets a missing
    /// property be created on demand.
    /// </summary>
    [Serializable]
    public abstract class Entity<TProperty> : EntityBase, IGroup
		where TProperty : Property, new()
	{
        #region ライフサイクル

        protected Entity()
        {
        }

        protected Entity(string strName)
            : base(strName)
        {
            // Named construction creates the property at once and initializes it with a null
            // conversion factor, while the parameterless constructor leaves creation to
            // Initialize.
            TProperty prop = new TProperty();
            prop.Initialize(null);
            ((IPropertyHelper)this).Property = prop;
        }

        public override void Initialize(Unit.ConvertFactor factor)
        {
            base.Initialize(factor);

            // A property is created only if none exists, and it is then initialized with the
            // factor whether it is new or already present.
            if (null == ((IPropertyHelper)this).Property)
                ((IPropertyHelper)this).Property = new TProperty();

            ((IPropertyHelper)this).Property.Initialize(factor);
        }

        #endregion

        public override string GetUnnamedObjectName(object obUnnamed)
        {
            if (null != Property)
            {
                string strName = Property.GetUnnamedObjectName(obUnnamed);
                // The property's suggestion wins unless it is the empty string, so a null
                // suggestion is also returned as is.
                if (string.Empty != strName)
                    return strName;
            }

            return base.GetUnnamedObjectName(obUnnamed);
        }

        public override ObjectBase FindLocal(string strName)
        {
            if (null != Property)
            {
                ObjectBase obFind =Property.FindLocal(strName);
                if (null != obFind)
                    return obFind;
            }
            return base.FindLocal(strName);
        }

        [XmlIgnore]
        public TProperty Property
        {
            get
            {
                // Throws InvalidCastException if the untyped slot holds a Property of another
                // type, for example one assigned through UntypedProperty.
                return (TProperty)((IPropertyHelper)this).Property;
            }
            set
            {
                ((IPropertyHelper)this).Property = value;
            }
        }
    }
}
