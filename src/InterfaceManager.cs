/*
 * Keeps an ordered list of interface objects, each held through a link owned by this manager
 * together with a list of names, and keeps a Document3D in step with that list. AddInterface,
 * RemoveInterface and SetInterfaceNames first hand a snapshot of the list, as keys plus copied
 * names, to the history system under the name InterfaceKeys. They then change the list and send
 * the interface to the document as an XML fragment from MakeXml, followed by
 * ReInitInterfaceForAssembly. The private InterfaceKeys property converts between live links and
 * key snapshots so a stored snapshot can rebuild the list. PostExecute, given to the history
 * events as a callback, tells the document again which interface was added, removed or renamed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;
using Util = IXRANEX.Managed.Utility;
using IXRANEX.Managed.MathUtility;
using IXRANEX.Managed.History;

namespace IXRANEX.Managed
{
    [Serializable]
    public class InterfaceManager : Object<ObjectEventCore>
    {
        /// <summary>
        /// Starts with an empty list, so Interfaces returns null until something is added.
        /// </summary>
        public InterfaceManager()
        {
            m_lstInterfaces = new List<InterfaceInfo>();
        }
        /// <summary>
        /// Shares the other manager's list instead of copying it, so later adds and removes through
        /// either manager show in both.
        /// </summary>
        public InterfaceManager(InterfaceManager itfMgr)
        {
            m_lstInterfaces = itfMgr.m_lstInterfaces;
        }

        /// <summary>
        /// Implementation of InterfaceKeys.
        /// </summary>
        #region InterfaceKeys
        [global::System.Xml.Serialization.XmlIgnore]
        private List<InterfaceInfoForUndo> InterfaceKeys
        {
            // Builds a key snapshot in list order: each entry's linked object is cast to
            // ObjectBase and its Key is stored as nuint. The names list is the entry's own list,
            // not a copy, so a later SetInterfaceNames changes it in place; CopyOfInterfaceKeys
            // takes an independent copy for history.
            get
            {
                List<InterfaceInfoForUndo> lst = new List<InterfaceInfoForUndo>();
                foreach (InterfaceInfo itfInfo in m_lstInterfaces)
                {
                    InterfaceInfoForUndo itfKeyInfo = new InterfaceInfoForUndo();
                    itfKeyInfo.InterfaceObjectKey = (nuint)(itfInfo.InterfaceObject.Object as ObjectBase).Key;
                    itfKeyInfo.InterfaceNames = itfInfo.InterfaceNames;
                    lst.Add(itfKeyInfo);
                }
                return lst;
            }
            // Replaces the whole list from a snapshot: each key is resolved back to an object with
            // ObjectBase.GetObjectByKey and wrapped in a new link owned by this manager. If the
            // lookup does not yield an IInterface, the as cast leaves the link's target null. The
            // document is not notified here; PostExecute does that.
            set
            {
                m_lstInterfaces.Clear();
                foreach (InterfaceInfoForUndo itfInfo in value)
                {
                    InterfaceInfo itfInfoToAdd = new InterfaceInfo();
                    itfInfoToAdd.InterfaceObject = new Link<IInterface, ObjectBase.None, ObjectBase.Update, ObjectBase.None>(this, ObjectBase.GetObjectByKey(itfInfo.InterfaceObjectKey) as IInterface);
                    itfInfoToAdd.InterfaceNames = itfInfo.InterfaceNames;
                    m_lstInterfaces.Add(itfInfoToAdd);
                }
            }
        }
        #endregion InterfaceKeys

        #region Property
        /// <summary>
        /// Represents if it is allowed to delete or cut&paste this object in LNet.
        /// If this method returns false, the actions are not allowed.
        /// if this method returns true, actions are allowed.
        /// In case, if RemoveInterface method is called, it believes that this object is not owned any more. 
        /// So It should be removed. RemoveLinker methods in DAFUL need to know if it is not externable.
        /// </summary>
        public override bool IsExternable
        {
            get
            {
                return false;
            }
        }

        protected List<InterfaceInfo> InterfaceInfos
        {
            get
            {
                return m_lstInterfaces;
            }
        }
        public IInterface[] Interfaces
        {
            get
            {
                // Returns null, not an empty array, when the list is empty, so callers must check
                // for null before iterating.
                if (m_lstInterfaces.Count == 0)
                    return null;

                IInterface[] itfs = new IInterface[m_lstInterfaces.Count];
                for (int i = 0; i < m_lstInterfaces.Count; i++)
                {
                    itfs[i] = m_lstInterfaces[i].InterfaceObject.Object;
                }
                return itfs;
            }
            set
            {
                // Each old link's target is set to null before the entries are dropped, so the
                // discarded links stop pointing at the old interfaces.
                foreach (InterfaceInfo info in m_lstInterfaces)
                    info.InterfaceObject.Object = null;

                m_lstInterfaces.Clear();

                // Each new interface goes through Add, so each one records its own Add history
                // entry when the manager is in a Document3D.
                foreach (IInterface itf in value)
                    Add(itf);
            }
        }
        #endregion

        #region Log
        /// <summary>
        /// AddInterface
        /// </summary>
        public void AddInterface(IInterface itf)
        {
            // When the manager is not in a Document3D nothing happens at all: the list is left
            // unchanged and nothing is logged.
            Document3D doc = Document as Document3D;
            if (doc != null)
            {
                string strItfXml = MakeXml(itf);

                for (int i = 0; i < m_lstInterfaces.Count; i++)
                {
                    // An interface that is already in the list is treated as a rename: the history
                    // entry is tagged Rename, the document gets RenameInterface with the current
                    // names in the XML, and the list itself is not changed.
                    if (m_lstInterfaces[i].InterfaceObject.Object == itf)
                    {
                        #region change
                        if (doc is IXRANEX.Managed.History.IHistorySupport)
                        {
                            // History is only recorded when the document supports it and has a
                            // history manager; the rename is sent to the document either way. The
                            // interface and state name pair passed here is what PostExecute later
                            // receives.
                            if (((IXRANEX.Managed.History.IHistorySupport)doc).HistoryManager != null)
                            {
                                IXRANEX.Managed.History.UpdateAllItemInNavigatorAddon addon = ((IXRANEX.Managed.History.IHistorySupport)doc).HistoryManager.GetAddon(typeof(IXRANEX.Managed.History.UpdateAllItemInNavigatorAddon)) as IXRANEX.Managed.History.UpdateAllItemInNavigatorAddon;
                                DocumentSimpleValueModifiedEvent<List<InterfaceInfoForUndo>>.DocumentSimpleValueModified(doc,
                                   this,
                                   "InterfaceKeys",
                                   CopyOfInterfaceKeys(),
                                   new IUpdateDocAddOn[] { addon },
                                   new object[] { itf, StateType.Rename.ToString() },
                                   new DocumentSimpleValueModifiedEvent<List<InterfaceInfoForUndo>>.PostExecuteCallback(PostExecute));
                            }     
                        }
                        #endregion change
                        doc.RenameInterface(strItfXml);
                        doc.ReInitInterfaceForAssembly();
                        return;
                    }
                }
                // if there is no interface...
                Add(itf);
                // Reached only for a new interface: Add has already recorded history and appended
                // the entry, and now the document is told to add the same XML.
                doc.AddInterface(strItfXml);
                doc.ReInitInterfaceForAssembly();
                return;
            }
        }
        /// <summary>
        /// RemoveInterface
        /// </summary>
        public virtual void RemoveInterface(IInterface itf)
        {
            // Unlike AddInterface, a missing document or an unknown interface is traced to the
            // log.
            Document3D doc = Document as Document3D;
            if (doc != null)
            {
                string strItfXml = MakeXml(itf);
                for (int i = 0; i < m_lstInterfaces.Count; i++)
                {
                    if (m_lstInterfaces[i].InterfaceObject.Object == itf)
                    {
                        //history before notify          
                        object[] objTemp = new Object[] { itf, StateType.Remove.ToString() };
                        // The snapshot is taken before RemoveAt, so the history event holds the
                        // list as it was, still including the removed entry.
                        List<InterfaceInfoForUndo> oldItfKeys = CopyOfInterfaceKeys();
                        InterfaceRemoveEvent.InterfaceRemoveEventModified(doc, this, "InterfaceKeys", oldItfKeys, objTemp, new DocumentSimpleValueModifiedEvent<List<InterfaceInfoForUndo>>.PostExecuteCallback(PostExecute), strItfXml);

                        // Only the first matching entry is removed, and the method returns right
                        // after.
                        m_lstInterfaces.RemoveAt(i);
                        doc.RemoveInterface(strItfXml);
                        doc.ReInitInterfaceForAssembly();
                        return;
                    }
                }
                Util.Log.Trace("Interface not found in interface manager. skip it.");
                return;
            }
            Util.Log.Trace("Document 3D is null. skip it.");
        }
        #endregion

        #region Members
        /// <summary>
        /// Add
        /// </summary>
        protected virtual void Add(IInterface itf)
        {
            // The new entry starts with an empty names list; names come later through
            // SetInterfaceNames.
            InterfaceInfo info = new InterfaceInfo();
            info.InterfaceObject = new Link<IInterface, ObjectBase.None, ObjectBase.Update, ObjectBase.None>(this, itf);
            info.InterfaceNames = new List<string>();
            Document3D doc = Document as Document3D;
            if (doc != null)
            {
                //history before notify
                object[] objTemp = new Object[] { itf, StateType.Add.ToString() };
                // The snapshot is taken before the append, so the history entry stores the list
                // without the new interface. Outside a Document3D the entry is appended with no
                // history at all.
                List<InterfaceInfoForUndo> oldItfKeys = CopyOfInterfaceKeys();
                InterfaceAddEvent.InterfaceAddEventModified(Document, this, "InterfaceKeys", oldItfKeys, objTemp, new DocumentSimpleValueModifiedEvent<List<InterfaceInfoForUndo>>.PostExecuteCallback(PostExecute), MakeXml(itf));
            }
            m_lstInterfaces.Add(info);
        }

        /// <summary>
        /// IsInterface
        /// </summary>
        public bool IsInterface(IInterface itf)
        {
            // Uses == on interface references, which is reference equality, so only the same
            // object counts as managed.
            foreach (InterfaceInfo info in m_lstInterfaces)
            {
                if (info.InterfaceObject.Object == itf)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// MakeXml
        /// </summary>
        protected string MakeXml(object ob)
        {
            // Expects an ObjectBase that is also INamed. The key is printed as uppercase hex with
            // a 0x prefix, so a key of 255 becomes "0xFF" and the result is <Interface
            // FullName="..." Name="..." Key="0xFF" />. The XmlDocument only creates the element;
            // the element is never appended to it, and only its OuterXml is returned.
            ObjectBase obj = ob as ObjectBase;
            string id = "0x" + ((UIntPtr)obj.Key).ToUInt64().ToString("X");
            string name = ((INamed)obj).Name;
            string fullname = ((INamed)obj).FullName;

            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement("Interface");
            element.SetAttribute("FullName", fullname);
            element.SetAttribute("Name", name);
            element.SetAttribute("Key", id);

            return element.OuterXml;
        }

        /// <summary>
        /// get proper field name
        /// </summary>
        /// <param name="itf"></param>
        /// <returns></returns>
        public List<string> GetInterfaceNames(IInterface itf)
        {
            // Returns a copy of the first matching entry's names, so callers may change it freely;
            // null, not an empty list, means the interface is not managed.
            List<string> lstStr = new List<string>();
            foreach (InterfaceInfo info in m_lstInterfaces)
                if (info.InterfaceObject.Object == itf)
                {
                    foreach (string strName in info.InterfaceNames)
                        lstStr.Add(strName);

                    return lstStr;
                }

            return null;
        }

        /// <summary>
        /// Same lookup as above but by FullName, using ordinal string equality.
        /// </summary>
        public List<string> GetInterfaceNames(string strFullName)
        {
            List<string> lstStr = new List<string>();
            foreach (InterfaceManager.InterfaceInfo info in m_lstInterfaces)
                if (((INamed)info.InterfaceObject.Object).FullName.Equals(strFullName))
                {
                    foreach (string strName in info.InterfaceNames)
                        lstStr.Add(strName);

                    return lstStr;
                }

            return null;
        }

        /// <summary>
        /// Set name of interface
        /// </summary>
        public void SetInterfaceNames(IInterface itf, ICollection<string> strList)
        {
            //backup.
            List<InterfaceInfoForUndo> backup = CopyOfInterfaceKeys();

            //history before notify.
            IXRANEX.Managed.History.DocumentSimpleValueModifiedEvent<List<InterfaceInfoForUndo>>.DocumentSimpleValueModified(Document, this, "InterfaceKeys", backup);
            
            //real action
            for (int i = 0; i < m_lstInterfaces.Count; i++)
                if (m_lstInterfaces[i].InterfaceObject.Object.Equals(itf))
                {
                    // Every matching entry is updated, not only the first, and the history
                    // snapshot above is taken even when nothing matches. Changing the names in
                    // place works although InterfaceInfo is a struct copied out of the list,
                    // because the names list it holds is a reference.
                    m_lstInterfaces[i].InterfaceNames.Clear();
                    m_lstInterfaces[i].InterfaceNames.AddRange(strList);
                }
        }

        public void SetInterfaceNames(IInterface itf, ArraySegment<string> strList)
        {
            // Only the segment's own elements are passed.
            SetInterfaceNames(itf, (ICollection<string>)strList);
        }
        #endregion members

        #region Interface Implementation
        /// <summary>
        /// LinkRequestUpdate
        /// </summary>
        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {
            // Base handling runs first; when the notifier has been deleted it is removed through
            // RemoveInterface, which records history and tells the document.
            base.LinkRequestUpdate(objNotifier, arg);
            if (arg.Reason == NotifyReason.DeleteObject)
            {
                RemoveInterface(objNotifier as IInterface);
            }
        }
        #endregion

        /// <summary>
        /// Get Number of Interface Object in this class
        /// </summary>
        /// <returns></returns>
        public int GetNumInterfaceObject()
        {
            return m_lstInterfaces.Count;
        }

        /// <summary>
        /// Travels to the history events as a name string and is parsed back by PostExecute with
        /// Enum.Parse, so the member names must match those strings.
        /// </summary>
        public enum StateType
        {
            Add,
            Rename,       
            Remove
        }

        private void PostExecute(object objParam)
        {
            // objParam is the array built by the caller: the interface at index 0 and a StateType
            // name at index 1.
            object[] objTemp = objParam as Object[];

            StateType type = (StateType)Enum.Parse(typeof(StateType), objTemp[1].ToString());
            string strItfXml = MakeXml(objTemp[0]);

            // The document is taken from the interface's owner, not from this manager.
            Document3D doc = (objTemp[0] as IOwned).Document as Document3D;
            // Add and Remove are not told apart by the stored state; the current list decides. If
            // the list now holds the interface the document adds it, otherwise it removes it.
            // Rename only resends the current name.
            if (type == StateType.Add || type == StateType.Remove)
            {
                if (IsInterface(objTemp[0] as IInterface))
                    doc.AddInterface(strItfXml);
                else
                    doc.RemoveInterface(strItfXml);
            }
            else
                doc.RenameInterface(strItfXml);

            doc.ReInitInterfaceForAssembly();
        }

        /// <summary>
        /// Copy implemention of InterfaceKeys
        /// </summary>
        #region CopyOfinterfaceKeys
        private List<InterfaceInfoForUndo> CopyOfInterfaceKeys()
        {
            // Each copy's constructor copies the names list, so later in-place name changes do not
            // alter a snapshot already handed to history.
            List<InterfaceInfoForUndo> lst = new List<InterfaceInfoForUndo>();
            foreach (InterfaceInfoForUndo itfInfo in InterfaceKeys)
            {
                InterfaceInfoForUndo itfInfoCopy = new InterfaceInfoForUndo(itfInfo.InterfaceObjectKey, itfInfo.InterfaceNames);
                lst.Add(itfInfoCopy);
            }
            return lst;
        }
        #endregion CopyOfInterfaceKeys

        /// <summary>
        /// Key and names of one entry, the form history stores; the constructor copies the names
        /// list it is given.
        /// </summary>
        public struct InterfaceInfoForUndo
        {
            internal nuint InterfaceObjectKey;
            internal List<string> InterfaceNames;
            public InterfaceInfoForUndo(nuint interfaceObjectKey, List<string> interfaceNames)
            {
                this.InterfaceObjectKey = interfaceObjectKey;
                this.InterfaceNames = new List<string>(interfaceNames);
            }
        }
        /// <summary>
        /// One managed interface: the link is owned by the manager, and every copy of this struct
        /// shares the same names list.
        /// </summary>
        [Serializable]
        protected struct InterfaceInfo
        {
            public Link<IInterface, ObjectBase.None, ObjectBase.Update, ObjectBase.None> InterfaceObject;
            public List<string> InterfaceNames;
        }
        private List<InterfaceInfo> m_lstInterfaces;
    }
}
