/*
 * Keeps a mirrored pair of objects, Left and Right, in step across the document's symmetry plane,
 * with SymType naming the original side. Construction and UpdateSymmetric find the twin by its
 * opposite-side name or clone the original. They then run an updater from a static per-type
 * factory, copy interface and enable state, and let the updater finish once the twin is in the
 * document. SetSymmetricDictionary fills those factories from .dfsymx files and must succeed
 * before any manager is built or updated. Link callbacks destroy pair and manager together, and
 * ReadXml and WriteXml persist the pair by object key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using IXRANEX.Managed;
using IXRANEX.Managed.Utility;
using IXRANEX.Managed.Symmetric;

namespace IXRANEX.Managed
{
    /// <summary>
    /// Entity owning the two member slots; its own name is the non-symmetric part of the members'
    /// names.
    /// </summary>
    [Serializable]
    public sealed class SymmetricManager : SubEntity, ISymmetricManager, ITransformable, IXmlSerializable
    {
        /// <summary>
        /// Callback run in place of the full geometry update while NonSymmetric is true; it
        /// receives the original first and the twin second.
        /// </summary>
        public delegate bool OnlyUpdateName(ObjectBase tool, ObjectBase target, SymmetricType sym_type, Plane sym_plane, Document doc);

        /// <summary>
        /// Each link holds one member and is created with this manager as owner; Left and Right
        /// read and write through them, and LinkRequestUpdate compares notifiers against their
        /// targets.
        /// </summary>
        private Link<ObjectBase, ObjectBase.Update, ObjectBase.Update, ObjectBase.None> lnkLeft;
        private Link<ObjectBase, ObjectBase.Update, ObjectBase.Update, ObjectBase.None> lnkRight;

        /// <summary>
        /// Copied from the owning document at construction and refreshed on every update pass;
        /// Transform and the updaters read it.
        /// </summary>
        private Plane sym_plane;

        /// <summary>
        /// Neither binary-serialized nor written by WriteXml. While it is null, a NonSymmetric
        /// update only finds or creates the twin and runs SetDataAfterAddManager.
        /// </summary>
        [NonSerialized]
        public OnlyUpdateName dgOnlyUpdateName;

        #region Construct Functions

        /// <summary>
        /// Leaves both links empty, with no plane and a default SymType and name; ReadXml is the
        /// shown path that fills Key, Name, SymType and the links on such an instance.
        /// </summary>
        private SymmetricManager()
        {
            this.lnkLeft = new Link<ObjectBase, ObjectBase.Update, ObjectBase.Update, ObjectBase.None>(this);
            this.lnkRight = new Link<ObjectBase, ObjectBase.Update, ObjectBase.Update, ObjectBase.None>(this);

            m_bNonSymmetric = false;
        }

        /// <summary>
        /// Wraps an existing named object, which must implement INamed because the base call casts
        /// it before any check. The side comes from Obj's full name, and a name yielding UNKNOWN is
        /// rejected. The twin is found or created at once by UpdateSymmetric, and a false result
        /// becomes an ArgumentException.
        /// </summary>
        public SymmetricManager(ObjectBase Obj, Document3D docOwner)
            : base(INamedImpl.GetNonSymmetricName(((INamed)Obj).Name))
        {
            // A null document and one with symmetry off both fail, with the same message but
            // different exception types.
            if (docOwner == null)
                throw new ArgumentNullException(Resource.GetText("ID_MSG_DoNotSupportSymmetric"));
            else if (docOwner.UseSymmetric == false)
                throw new ArgumentException(Resource.GetText("ID_MSG_DoNotSupportSymmetric"));

            this.lnkLeft = new Link<ObjectBase, ObjectBase.Update, ObjectBase.Update, ObjectBase.None>(this);
            this.lnkRight = new Link<ObjectBase, ObjectBase.Update, ObjectBase.Update, ObjectBase.None>(this);

            this.sym_plane = docOwner.SymmetricPlane;

            INamed inmdObj = Obj as INamed;
            SymType = INamedImpl.GetSymmetricTypeFromName(inmdObj.FullName);
            if (SymmetricType.UNKNOWN == SymType)
                throw new ArgumentException(string.Format(Resource.GetText("ID_MSG_InvalidSymmetricObject"), inmdObj.FullName));

            // Replaces the name given to the base constructor with the object's own
            // NonSymmetricName.
            this.Name = inmdObj.NonSymmetricName;

            // UNKNOWN was rejected above, so any type but LEFT here means RIGHT and Obj goes into
            // Right.
            if (SymmetricType.LEFT == SymType)
                Left = Obj;
            else
                Right = Obj;

            // Needs the static updater factory loaded and holding Obj's exact type; otherwise the
            // update returns false and this constructor throws.
            if (this.UpdateSymmetric(docOwner) == false)
                throw new ArgumentException(Resource.GetText("ID_MSG_CouldNotSymmetricUpdate"));

            m_bNonSymmetric = false;
        }

        #endregion

        #region Member functions

        /// <summary>
        /// Marks the manager modified only on a real change. It does not rebuild the twin, unlike
        /// turning NonSymmetric off.
        /// </summary>
        public void SetSymType(SymmetricType type)
        {
            if (SymType != type)
            {
                SetModified();
                SymType = type;
            }
        }

        #endregion

        #region Member variabels

        /// <summary>
        /// The public setter bypasses SetModified; SetSymType records the change as well.
        /// </summary>
        public SymmetricType SymType { get; set; }

        /// <summary>
        /// Stored in lnkLeft, and the private setter means only this class chooses the left member;
        /// Right below works the same way through lnkRight.
        /// </summary>
        [XmlElement(typeof(Linker<ObjectBase>))]
        public ObjectBase Left
        {
            get { return this.lnkLeft.Object; }
            private set { this.lnkLeft.Object = value; }
        }

        [XmlElement(typeof(Linker<ObjectBase>))]
        public ObjectBase Right
        {
            get { return this.lnkRight.Object; }
            private set { this.lnkRight.Object = value; }
        }

        /// <summary>
        /// Left only when SymType is LEFT; RIGHT and UNKNOWN both yield Right.
        /// </summary>
        public ObjectBase Original
        {
            get
            {
                if (SymmetricType.LEFT != SymType)
                    return Right;
                else
                    return Left;
            }
        }

        /// <summary>
        /// False after either constructor. While true, updates only call dgOnlyUpdateName instead
        /// of rebuilding the twin.
        /// </summary>
        private bool m_bNonSymmetric;
        public bool NonSymmetric
        {
            get { return m_bNonSymmetric; }
            // Acts only on a change. The field is set before the rebuild, so turning the flag off,
            // while the manager is not being deleted, runs the full update at once. That public
            // UpdateSymmetric throws when there is no Document3D with symmetry on.
            set
            {
                if (m_bNonSymmetric != value)
                {
                    SetModified();
                    m_bNonSymmetric = value;
                    if (m_bNonSymmetric == false && ObjectStateType.DELETE != ObjectState)
                    {
                        UpdateSymmetric();
                    }
                }
            }
        }
        #endregion

        #region Static Member variabels

        /// <summary>
        /// Shared by every manager; both stay null until SetSymmetricDictionary succeeds. Only the
        /// updater factory is used inside this class; the builder factory is just exposed through
        /// SymmetricBuilder.
        /// </summary>
        private static SymmetricFactory<ISymmetricBuilder> m_dicISB;
        private static SymmetricFactory<ISymmetricUpdater> m_dicISU;
        public static SymmetricFactory<ISymmetricUpdater> SymmetricUpdater
        {
            get { return m_dicISU; }
        }
        public static SymmetricFactory<ISymmetricBuilder> SymmetricBuilder
        {
            get { return m_dicISB; }
        }
        #endregion

        #region Help functions

        /// <summary>
        /// The manager's own document must be a Document3D with UseSymmetric on, or this throws
        /// instead of showing a message. The private overload's bool is dropped, so failures reach
        /// the user only as message boxes.
        /// </summary>
        public void UpdateSymmetric()
        {
            if (Document == null)
                throw new System.ArgumentNullException();

            Document3D doc = Document as Document3D;
            if (doc == null || doc.UseSymmetric == false)
                throw new System.ArgumentException(Resource.GetText("ID_MSG_DoNotSupportSymmetric"));

            UpdateSymmetric(doc);
        }

        /// <summary>
        /// Puts objTarget into the original's slot, chosen by SymType, then rebuilds the twin from
        /// it; the twin slot is not touched first.
        /// </summary>
        public void UpdateSymmetric(ObjectBase objTarget)
        {
            if (SymmetricType.LEFT == SymType)
                Left = objTarget;
            else
                Right = objTarget;
            UpdateSymmetric();
        }

        /// <summary>
        /// Core update, false on failure. It takes the original named by SymType as tool and looks
        /// up the twin by the opposite-side form of the tool's full name, else keeps the linked
        /// twin or clones the tool. It then fetches the shared updater for the tool's exact type,
        /// binds it with Initialize and refreshes the plane. Last, it updates and ends with
        /// SetDataAfterAddManager. UNKNOWN follows the RIGHT branch.
        /// </summary>
        private bool UpdateSymmetric(Document doc)
        {
            try
            {
                ObjectBase tool = (SymmetricType.LEFT == SymType) ? Left : Right;

                string sym_name;

                // An object in the document carrying the opposite name replaces Right; if there is
                // none, an already linked Right is kept.
                if (SymmetricType.LEFT == SymType)
                {
                    sym_name = INamedImpl.MakeOppositeSymmetricName((tool as INamed).FullName);
                    if (doc.Find(sym_name) != null)
                        Right = doc.Find(sym_name);
                    // Cloning happens only when neither the document nor the link supplies a twin;
                    // a failed clone leaves Right null.
                    if (Right == null)
                        Right = CreateNewObject(tool);

                    // One updater instance serves all managers of a type, so Initialize must run
                    // before each use. An unregistered tool type throws KeyNotFoundException,
                    // which reaches the general catch and returns false.
                    ISymmetricUpdater updater = SymmetricUpdater[Left];
                    updater.Initialize(this);
                    sym_plane = (doc as Document3D).SymmetricPlane;

                    // NonSymmetric mode skips the geometry update and both the interface and
                    // enable copies.
                    if (NonSymmetric)
                    {
                        if (dgOnlyUpdateName != null)
                            dgOnlyUpdateName(Left, Right, SymType, sym_plane, doc);
                    }
                    else
                    {
                        // Returning here on false also skips the interface and enable copies and
                        // SetDataAfterAddManager.
                        if (updater.Update(Left, Right, SymType, sym_plane, doc) == false)
                            return false;

                        UpdateInterface(Left, Right);
                        UpdateEnable(doc, Left, Right);
                    }
                }
                else
                {
                    // Mirror of the branch above with Right as original and Left as twin, so the
                    // updater receives Right first.
                    sym_name = INamedImpl.MakeOppositeSymmetricName((tool as INamed).FullName);
                    if (doc.Find(sym_name) != null)
                        Left = doc.Find(sym_name);
                    if (Left == null)
                        Left = CreateNewObject(tool);

                    ISymmetricUpdater updater = SymmetricUpdater[Right];
                    updater.Initialize(this);
                    sym_plane = (doc as Document3D).SymmetricPlane;

                    if (NonSymmetric)
                    {
                        if (dgOnlyUpdateName != null)
                            dgOnlyUpdateName(Right, Left, SymType, sym_plane, doc);
                    }
                    else
                    {
                        if (updater.Update(Right, Left, SymType, sym_plane, doc) == false)
                            return false;

                        UpdateInterface(Right, Left);
                        UpdateEnable(doc, Right, Left);
                    }
                }

                // Reached in both modes and on both sides; it acts only once the twin is in the
                // document.
                SetDataAfterAddManager(doc);

                return true;
            }
            catch (ArgumentException ex)
            {
                // ArgumentException is shown as a warning yet reported as success, so the
                // constructor does not throw for it; any other exception is an error and returns
                // false.
                MessageBox.Show(ex.Message, Resource.GetText("ID_CAPTION_WARNING"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resource.GetText("ID_CAPTION_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Copies the original's IsInterface flag to the twin when both implement IInterface,
        /// writing only on a difference. Pairs without the interface and any exception are ignored.
        /// </summary>
        private void UpdateInterface(ObjectBase tool, ObjectBase target)
        {
            try
            {
                IInterface itfTool = tool as IInterface;
                IInterface itfTarget = target as IInterface;

                if (itfTool != null && itfTarget != null)
                {
                    if (itfTarget.IsInterface != itfTool.IsInterface)
                        itfTarget.IsInterface = itfTool.IsInterface;
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Copies Enabled from original to twin and reports the twin's new state to the document.
        /// This is skipped when either side lacks IEnable, and exceptions are swallowed.
        /// </summary>
        private void UpdateEnable(Document doc, ObjectBase tool, ObjectBase target)
        {
            try
            {
                IEnable enableTool = tool as IEnable;
                IEnable enableTarget = target as IEnable;

                if (enableTool != null && enableTarget != null)
                {
                    bool enable = enableTool.Enabled;
                    enableTarget.Enabled = enable;
                    doc.UpdateEnable(target, enable);
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// When ob, which must be a SubEntity, has a different name, each named member is renamed
        /// to this Name plus its own text from the first ':' on, after all its links are marked
        /// modified. Example: Name "Arm" and member "Old:R" give "Arm:R". A member name without ':'
        /// makes Substring throw, since IndexOf returns -1.
        /// </summary>
        public override bool FixUp(ObjectBase ob)
        {
            if (this.Name != ((SubEntity)ob).Name)
            {
                if ((Left as INamed) != null)
                {
                    ((ILinkContainer)Left).SetModifiedAllLink();
                    INamed inmdLeft = Left as INamed;
                    string strName = inmdLeft.Name;
                    inmdLeft.Name = Name + strName.Substring(strName.IndexOf(':'));
                }
                if ((Right as INamed) != null)
                {
                    ((ILinkContainer)Right).SetModifiedAllLink();
                    INamed inmdRight = Right as INamed;
                    string strName = inmdRight.Name;
                    inmdRight.Name = Name + strName.Substring(strName.IndexOf(':'));
                }
            }

            return base.FixUp(ob);
        }

        /// <summary>
        /// Always answers true to the base class's skip check.
        /// </summary>
        public override bool SkipUpdateObjectImpl()
        {
            return true;
        }

        #endregion

        #region Update SymmetricManager

        /// <summary>
        /// doc must be a Document3D; any other document makes the cast yield null and the call
        /// throw.
        /// </summary>
        public void UpdateAssembly(Document doc, ObjectBase target)
        {
            (doc as Document3D).AddNewReference(target);
        }

        /// <summary>
        /// Second stage for updaters that also implement ISymmetricUpdaterAfterAddDoc; others are
        /// left alone. It acts only once the twin is found in doc by full name, so an earlier call
        /// does nothing. Unlike Update, members are passed Left then Right whichever is original,
        /// and UNKNOWN does nothing.
        /// </summary>
        public void SetDataAfterAddManager(Document doc)
        {
            if (doc == null)
                return;

            if (SymmetricType.LEFT == SymType)
            {
                if (doc.Find((Right as INamed).FullName) == null)
                    return; // 추가 완료하고 바꾼다.

                ISymmetricUpdater updater = SymmetricUpdater[this.Left];
                ISymmetricUpdaterAfterAddDoc updaterAfterAddDoc = updater as ISymmetricUpdaterAfterAddDoc;

                if (updaterAfterAddDoc != null)
                    updaterAfterAddDoc.UpdateAfterAddDoc(this.Left, this.Right, SymType, sym_plane, doc);
            }
            else if (SymmetricType.RIGHT == SymType)
            {
                if (doc.Find((Left as INamed).FullName) == null)
                    return;// 추가 완료하고 바꾼다.

                ISymmetricUpdater updater = SymmetricUpdater[this.Right];
                ISymmetricUpdaterAfterAddDoc updaterAfterAddDoc = updater as ISymmetricUpdaterAfterAddDoc;

                if (updaterAfterAddDoc != null)
                    updaterAfterAddDoc.UpdateAfterAddDoc(this.Left, this.Right, SymType, sym_plane, doc);
            }
        }
        #endregion

        #region Create Object
        /// <summary>
        /// Clones the original by an XmlSerializer round trip on its exact runtime type through an
        /// in-memory string, then calls Initialize(null) on the copy. Errors show a message box and
        /// return null, which the caller stores as the twin.
        /// </summary>
        private ObjectBase CreateNewObject(ObjectBase tool)
        {
            try
            {
                Type type = tool.GetType();

                XmlSerializer sl = new XmlSerializer(type);
                TextWriter wr = new StringWriter();
                sl.Serialize(wr, tool);
                TextReader rd = new StringReader(wr.ToString());

                Linker<ObjectBase> linker = new Linker<ObjectBase>((ObjectBase)sl.Deserialize(rd));

                linker.Object.Initialize(null);

                rd.Close();
                wr.Close();

                return linker.Object;
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, Resource.GetText("ID_CAPTION_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error); return null; }
        }
        #endregion

        #region ModelNavigatorInfomation

        /// <summary>
        /// After the base entries, adds one EntityInfo for Left on the first pass and one for Right
        /// on the second. Each has type, key as "0x" plus upper-case hex (Key 255 gives "0xFF"),
        /// name, full_name and use_name. Both members must be non-null INamed objects. A null or
        /// empty value returns false, and an element already appended stays.
        /// </summary>
        protected override bool GetModelNavigatorInformationImpl(XmlDocument xmlDom, XmlElement xmlEle, bool bHasChild)
        {
            if (false == base.GetModelNavigatorInformationImpl(xmlDom, xmlEle, bHasChild))
                return false;

            for (int i = 0; i < 2; i++)
            {
                XmlElement xmlEntInfoEle = xmlDom.CreateElement("EntityInfo");
                string key, type, name, fullname;
                if (i == 0)
                {
                    key = "0x" + ((UIntPtr)Left.Key).ToUInt64().ToString("X");
                    type = Left.GetType().ToString();
                    name = (Left as INamed).Name;
                    fullname = (Left as INamed).FullName;
                }
                else
                {
                    key = "0x" + ((UIntPtr)Right.Key).ToUInt64().ToString("X");
                    type = Right.GetType().ToString();
                    name = (Right as INamed).Name;
                    fullname = (Right as INamed).FullName;
                }
                if (type == null || type.Equals(string.Empty)) return false;
                xmlEntInfoEle.SetAttribute("type", type);
                if (key == null || key.Equals(string.Empty)) return false;
                xmlEntInfoEle.SetAttribute("key", key);
                if (name == null || name.Equals(string.Empty)) return false;
                xmlEntInfoEle.SetAttribute("name", name);
                if (fullname == null || fullname.Equals(string.Empty)) return false;
                xmlEntInfoEle.SetAttribute("full_name", fullname);
                xmlEntInfoEle.SetAttribute("use_name", "name");

                xmlEle.AppendChild(xmlEntInfoEle);
            }

            return true;
        }
        #endregion

        #region Relationship between left and right objec

        /// <summary>
        /// Loads every *.dfsymx in fileDir in sorted name order. Each newly loaded file gets the
        /// Updater and Builder content gathered so far appended to its own, so the last file holds
        /// every entry, its own first. With files A then B, the final Updater lists B's types, then
        /// A's. Every file needs a TypeInfo root with Updater and Builder children.
        /// </summary>
        public static bool SetSymmetricDictionary(string fileDir)
        {
            try
            {
                // An empty directory leaves xmldoc with no document element; the lookups below
                // then fail and the method ends in the error box with false.
                string[] filesName = System.IO.Directory.GetFiles(fileDir, "*.dfsymx");
                Array.Sort<string>(filesName);

                XmlDocument xmldoc = new XmlDocument();
                // No resolver is set, so external resources such as DTDs are not fetched while
                // loading.
                xmldoc.XmlResolver = null;
                string strUpdater = string.Empty;
                string strBuilder = string.Empty;
                foreach (string str in filesName)
                {
                    xmldoc.Load(str);
                    if (string.IsNullOrEmpty(strUpdater) == false)
                    {
                        xmldoc.DocumentElement.SelectSingleNode(@"/TypeInfo/Updater").InnerXml += strUpdater;
                    }
                    if (string.IsNullOrEmpty(strBuilder) == false)
                    {
                        xmldoc.DocumentElement.SelectSingleNode(@"/TypeInfo/Builder").InnerXml += strBuilder;
                    }
                    strUpdater = xmldoc.DocumentElement.SelectSingleNode(@"/TypeInfo/Updater").InnerXml;
                    strBuilder = xmldoc.DocumentElement.SelectSingleNode(@"/TypeInfo/Builder").InnerXml;
                }
                XmlNodeList nodeUpdaterInfo = xmldoc.DocumentElement.SelectNodes(@"/TypeInfo/Updater/Type");
                XmlNodeList nodeBuilderInfo = xmldoc.DocumentElement.SelectNodes(@"/TypeInfo/Builder/Type");

                // The updater factory is replaced first, so a failure while building the builder
                // factory, such as a type listed twice, leaves the new updater factory beside the
                // old builder factory.
                m_dicISU = new SymmetricFactory<ISymmetricUpdater>(nodeUpdaterInfo);
                m_dicISB = new SymmetricFactory<ISymmetricBuilder>(nodeBuilderInfo);

                return true;
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, Resource.GetText("ID_CAPTION_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error); return false; }
        }


        /// <summary>
        /// Maps an object's exact runtime type to one shared instance of T, built once per entry.
        /// </summary>
        public class SymmetricFactory<T>
        {
            private Dictionary<Type, T> m_dic;

            private void CheckLicense(T t)
            {
            }

            #region Construct Function
            /// <summary>
            /// For each Type node, the instance comes from the sym_type class's public
            /// parameterless constructor. Names that Type.GetType cannot resolve are skipped
            /// silently. A missing attribute, a class without that constructor, an instance not
            /// castable to T or a type listed twice throws.
            /// </summary>
            public SymmetricFactory(XmlNodeList nodeInitialInfo)
            {
                m_dic = new Dictionary<Type, T>();

                foreach (XmlNode node in nodeInitialInfo)
                {
                    Type tOb = Type.GetType(node.Attributes.GetNamedItem("type").Value);
                    if (null == tOb)
                    {
                        continue;
                    }
                    Type tType = Type.GetType(node.Attributes.GetNamedItem("sym_type").Value);
                    if (null == tType)
                    {
                        continue;
                    }
                    if (null == tOb || null == tType)
                    {
                        continue;
                    }

                    System.Reflection.ConstructorInfo constInfo = tType.GetConstructor(new Type[] { });
                    T t = (T)constInfo.Invoke(new Object[] { });
                    m_dic.Add(tOb, t);
                }
            }
            #endregion

            #region Member variables

            /// <summary>
            /// Keyed by the exact runtime type, so a subclass of a registered type is not found; a
            /// missing entry throws KeyNotFoundException.
            /// </summary>
            public T this[object ob]
            {
                get
                {
                    T t = m_dic[ob.GetType()];
                    CheckLicense(t);
                    return t;
                }
            }

            /// <summary>
            /// Same lookup keyed directly by a Type.
            /// </summary>
            public T this[Type type]
            {
                get
                {
                    T t = m_dic[type];
                    CheckLicense(t);
                    return t;
                }
            }
            #endregion
        }
        #endregion

        #region Link, Request...

        /// <summary>
        /// Re-raises information, shape and link changes with the incoming args nested inside, and
        /// ADDED_TO_DOC without them. On DESTROYED it clears the slot holding the notifier and
        /// destroys this manager too, so losing either member removes the manager. The base handler
        /// runs last in every case.
        /// </summary>
        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {
            if (arg.Reason == NotifyReason.INFORMATION_CHANGED) 
                raise_OnUpdate(this, new LinkEventArgs(NotifyReason.INFORMATION_CHANGED, arg));
            else if(arg.Reason == NotifyReason.SHAPE_CHANGED)
                raise_OnUpdate(this, new LinkEventArgs(NotifyReason.SHAPE_CHANGED, arg));
            else if (arg.Reason == NotifyReason.LINK_CHANGED)
                raise_OnUpdate(this, new LinkEventArgs(NotifyReason.LINK_CHANGED, arg));
            else if (arg.Reason == NotifyReason.ADDED_TO_DOC)
                raise_OnUpdate(this, new LinkEventArgs(NotifyReason.ADDED_TO_DOC));

            if (arg.Reason == NotifyReason.DESTROYED)
            {
                if (objNotifier == Left)
                    Left = null;
                else if (objNotifier == Right)
                    Right = null;

                // When arg has an inner argument, only that inner one is checked for
                // DestroyEventArgs; otherwise arg itself is, and failing both the plain overload
                // runs.
                LinkEventArgs arg_new = arg;
                if (arg != null && arg.InnerEventArgument != null)
                    arg_new = arg.InnerEventArgument;
                
                DestroyEventArgs additionalArg = arg_new as DestroyEventArgs;
                if (additionalArg != null)
                    DestroyObject(additionalArg);
                else
                    DestroyObject();
            }

            base.LinkRequestUpdate(objNotifier, arg);
        }

        /// <summary>
        /// Destroys the members still attached: only Right when Left is empty, only Left when Right
        /// is empty, otherwise both. Slots are cleared before each DestroyObject, so the manager no
        /// longer holds a member while it is destroyed. arg is passed on only when it is
        /// DestroyEventArgs. Any exception shows an error box and skips the base handler.
        /// </summary>
        public override void LinkRequestDestroy(object objNotifier, LinkEventArgs arg)
        {
            try
            {
                if (Left == null)
                {
                    ObjectBase obRight = Right;
                    Right = null;
                    if (obRight != null)
                    {
                        DestroyEventArgs additionalArg = arg as DestroyEventArgs;
                        if (additionalArg != null)
                            obRight.DestroyObject(additionalArg);
                        else
                            obRight.DestroyObject();
                    }
                }
                else if (Right == null)
                {
                    ObjectBase obLeft = Left;
                    Left = null;
                    if (obLeft != null)
                    {
                        DestroyEventArgs additionalArg = arg as DestroyEventArgs;
                        if (additionalArg != null)
                            obLeft.DestroyObject(additionalArg);
                        else
                            obLeft.DestroyObject();
                    }
                }
                else
                {
                    ObjectBase obLeft = Left;
                    ObjectBase obRight = Right;
                    Left = null;
                    Right = null;
                    if (obLeft != null)
                    {
                        DestroyEventArgs additionalArg = arg as DestroyEventArgs;
                        if (additionalArg != null)
                            obLeft.DestroyObject(additionalArg);
                        else
                            obLeft.DestroyObject();
                    }
                    if (obRight != null)
                    {
                        DestroyEventArgs additionalArg = arg as DestroyEventArgs;
                        if (additionalArg != null)
                            obRight.DestroyObject(additionalArg);
                        else
                            obRight.DestroyObject();
                    }
                }

                base.LinkRequestDestroy(objNotifier, arg);
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message, Resource.GetText("ID_CAPTION_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error); return; }
        }

        #endregion

        #region ITransformable

        /// <summary>
        /// Puts the query to each member that implements ITransformable.
        /// </summary>
        void ITransformable.CanBeTransformed(QueryTransform query)
        {
            ITransformable itLeft = Left as ITransformable;
            if (itLeft != null)
                itLeft.CanBeTransformed(query);

            ITransformable itRight = Right as ITransformable;
            if (itRight != null)
                itRight.CanBeTransformed(query);
        }

        /// <summary>
        /// Outside the Symmetry file format, the original gets matT and the twin its inverse, with
        /// the two in-plane position components copied from matT: ZX keeps Z and X, YZ keeps Y and
        /// Z, XY keeps X and Y. In Symmetry format both members get matT. Nothing moves when the
        /// original is not ITransformable.
        /// </summary>
        void ITransformable.Transform(TMatrix matT)
        {
            // The manager's Document must be a Document3D; otherwise doc is null and the Format
            // check throws.
            Document3D doc = Document as Document3D;
            if (doc.Format != Document3D.FileFormat.Symmetry)
            {
                // Assuming InverseTransformationMatrix inverts a pure translation: matT moving by
                // (1, 2, 3) inverts to (-1, -2, -3), and plane ZX then copies X and Z back, giving
                // (1, -2, 3), the move mirrored in Y.
                TMatrix matInverse = matT.InverseTransformationMatrix;
                if (sym_plane == Plane.ZX)
                {
                    matInverse.Position.X = matT.Position.X;
                    matInverse.Position.Z = matT.Position.Z;
                }
                else if (sym_plane == Plane.YZ)
                {
                    matInverse.Position.Y = matT.Position.Y;
                    matInverse.Position.Z = matT.Position.Z;
                }
                else if (sym_plane == Plane.XY)
                {
                    matInverse.Position.X = matT.Position.X;
                    matInverse.Position.Y = matT.Position.Y;
                }

                // The twin is cast without a check, so it must be ITransformable whenever the
                // original is; an UNKNOWN SymType moves nothing.
                if (SymmetricType.LEFT == SymType)
                {
                    if (Left is ITransformable)
                    {
                        (Left as ITransformable).Transform(matT);
                        (Right as ITransformable).Transform(matInverse);
                        return;
                    }
                }
                else if (SymmetricType.RIGHT == SymType)
                {
                    if (Right is ITransformable)
                    {
                        (Right as ITransformable).Transform(matT);
                        (Left as ITransformable).Transform(matInverse);
                        return;
                    }
                }
            }
            else
            {
                if (SymmetricType.LEFT == SymType)
                {
                    if (Left is ITransformable)
                    {
                        (Left as ITransformable).Transform(matT);
                        (Right as ITransformable).Transform(matT);
                        return;
                    }
                }
                else if (SymmetricType.RIGHT == SymType)
                {
                    if (Right is ITransformable)
                    {
                        (Right as ITransformable).Transform(matT);
                        (Left as ITransformable).Transform(matT);
                        return;
                    }
                }
            }            
        }
        #endregion

        #region IXmlSerializable 멤버

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Consumes the wrapping SymmetricManager element, then reads children strictly in
        /// WriteXml's order: Key, Attributes, Name, Enabled, Comment, SymType, Left, Right and an
        /// optional NonSymmetric. A change of order on either side must be mirrored on the other.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            reader.ReadStartElement("SymmetricManager");

            reader.MoveToAttribute("key");
            string key = reader.Value;
            // Base-16 conversion accepts the "0x" prefix WriteXml adds, so "0x1000" reads back as
            // 4096.
            this.Key = new UIntPtr(Convert.ToUInt64(key, 16));
            reader.MoveToElement();
            reader.Skip();

            // Skips the empty Attributes element.
            reader.Skip();
            Name = reader.ReadElementString();

            String enabled = reader.ReadElementString();
            this.Enabled = Convert.ToBoolean(enabled);

            // A blank comment leaves the existing Comment unchanged.
            String comment = reader.ReadElementString();
            if (comment != null && !comment.Trim().Equals(String.Empty))
                this.Comment = comment;

            string strSymType = reader.ReadElementString();
            // Parsed ignoring case; a name that is not a SymmetricType member throws.
            SymType = (SymmetricType)Enum.Parse(typeof(SymmetricType), strSymType, true);

            reader.MoveToAttribute("key");
            string strLeftKey = reader.Value;
            // Members are resolved by key, so they must already be registered when this runs; an
            // unknown key leaves the slot unchanged, and full_name is not read.
            ObjectBase obLeft = ObjectBase.GetObjectByKey(new UIntPtr(Convert.ToUInt64(strLeftKey, 16)));
            if (obLeft != null)
                Left = obLeft;
            reader.MoveToElement();
            reader.Skip();

            reader.MoveToAttribute("key");
            string strRightKey = reader.Value;
            ObjectBase obRight = ObjectBase.GetObjectByKey(new UIntPtr(Convert.ToUInt64(strRightKey, 16)));
            if (obRight != null)
                Right = obRight;
            reader.MoveToElement();
            reader.Skip();

            // Absent, the flag stays false. Read as true, it goes through the property setter and
            // marks the manager modified.
            if (reader.IsStartElement("NonSymmetric"))
            {
                string strIsNonSym = reader.ReadElementString();
                NonSymmetric = bool.Parse(strIsNonSym);
            }
            // The last Skip moves past the node left current, which with WriteXml's layout is the
            // end of the wrapping element.
            reader.MoveToElement();
            reader.Skip();
        }

        /// <summary>
        /// Writes only the children; the surrounding element comes from the caller, as
        /// XmlSerializer does for IXmlSerializable. Left and Right must both be non-null INamed
        /// objects. Keys are "0x" plus upper-case hex, so 4096 is written "0x1000".
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("Key");
            writer.WriteAttributeString("key", "0x" + ((UIntPtr)Key).ToUInt64().ToString("X"));
            writer.WriteEndElement();

            writer.WriteStartElement("Attributes");
            writer.WriteEndElement();

            writer.WriteStartElement("Name");
            writer.WriteValue(Name);
            writer.WriteEndElement();

            writer.WriteStartElement("Enabled");
            writer.WriteValue(this.Enabled);
            writer.WriteEndElement();

            // A blank comment becomes an empty element, which ReadXml then does not apply.
            writer.WriteStartElement("Comment");
            if (Comment != null && !Comment.Trim().Equals(String.Empty))
                writer.WriteValue(Comment);
            writer.WriteEndElement();

            writer.WriteStartElement("SymType");
            writer.WriteValue(SymType.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("Left");
            writer.WriteAttributeString("key", "0x" + ((UIntPtr)Left.Key).ToUInt64().ToString("X"));
            writer.WriteAttributeString("full_name", (Left as INamed).FullName);
            writer.WriteEndElement();

            writer.WriteStartElement("Right");
            writer.WriteAttributeString("key", "0x" + ((UIntPtr)Right.Key).ToUInt64().ToString("X"));
            writer.WriteAttributeString("full_name", (Right as INamed).FullName);
            writer.WriteEndElement();

            writer.WriteStartElement("NonSymmetric");
            writer.WriteValue(this.NonSymmetric.ToString());
            writer.WriteEndElement();
        }
        #endregion
    }
}
