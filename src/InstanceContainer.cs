/*
 * Wraps one instance of another assembly document as an entity inside the current document, and
 * keeps a list of interface tables that each pair a From object with a To object for a subclass to
 * bind. A container is built either from a ready Instance or by opening a document file relative
 * to the owner document's folder and building an Instance from its assembly. Link notifications
 * from references and tables arrive in LinkRequestUpdate, which drops or clears tables whose
 * targets are destroyed and rebinds tables that ask for it. Layer, transform, child lists, update
 * targets and references are all derived from the Instance's references, and adding or destroying
 * the container records history events carrying the source document's path.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Collections.Generic;

using IXRANEX.Managed.Render;
using IXRANEX.Managed.History;
using IXRANEX.Managed.Backup;
using IXRANEX.Managed.Material;
using IXRANEX.Managed.Callback;
using IXRANEX.Managed.Linker.Lib;
using IXRANEX.Managed.Linker.Framework;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Abstract base: subclasses supply the actual binding through BindInterface(ObjectBase,
	/// ObjectBase), fill tables in InitInterfaceTable, and may override the layer, transform and
	/// reference hooks.
	/// </summary>
	[Serializable]
	public abstract class InstanceContainer : SubEntity, IContainer, IDocumentOwner, IReferencable
										, ITransformable, IVisible, IAssemblyOwner, IInterfaceTable, IGroup, IMultiChangable, IInstanceContainer, IEntityRelation
	{
		/// <summary>
		/// The Instance property reads and writes through this Child link, which is owned by this
		/// container.
		/// </summary>
		private Child<Instance, Update> m_Instance;
		/// <summary>
		/// Each table sits in its own Child link owned by this container, and the list order is the
		/// order of the array returned by InterfaceTables.
		/// </summary>
		private List<Child<InterfaceTable, Update>> m_lstInterfaceTable;

		/// <summary>
		/// Leaves the Instance link empty and, unlike the other two constructors, does not call
		/// InitInterfaceTable.
		/// </summary>
		public InstanceContainer ()
		{
			m_Instance = new Child<Instance, Update>(this);
			m_lstInterfaceTable = new List<Child<InterfaceTable, Update>>();
		}
		
		public InstanceContainer(string strName, Instance instance)
			: base(strName)
		{
			m_Instance = new Child<Instance, Update>(this, instance);
			m_lstInterfaceTable = new List<Child<InterfaceTable, Update>>();
			
			InitInterfaceTable();
		}

		/// <summary>
		/// Opens the document at strDocumentFilePath with the owner document's folder as base
		/// directory; when the result is null or not a Document3D, FileNotFoundException is thrown.
		/// </summary>
		public InstanceContainer(string strName, string strDocumentFilePath, TransformBase transf)
			: base(strName)
		{
			Document3D doc = Document.Open(strDocumentFilePath, Path.GetDirectoryName(base.Document.FilePath)) as Document3D;
			if (doc == null)
			{
				throw new FileNotFoundException();
			}

			// Builds a new assembly from the opened document and places it with the given
			// transform.
			Instance instance = new Instance(doc.CreateAssembly(), transf);
			m_Instance = new Child<Instance, Update>(this, instance);
			m_lstInterfaceTable = new List<Child<InterfaceTable, Update>>();

			InitInterfaceTable();
		}

		#region -----プロパティ-----
		/// <summary>
		/// Serialized through Linker&lt;Instance&gt;.
		/// </summary>
		[XmlElement(typeof(Linker<Instance>))]
		public Instance Instance
		{
			get {
				return m_Instance.Object;
			}
			set {
				m_Instance.Object = value;
			}
		}
		#endregion
		
		/// <summary>
		/// Returns the live list rather than a copy, so subclasses can add or remove tables
		/// directly.
		/// </summary>
		protected List<Child<InterfaceTable, Update>> InterfaceTableList
		{
			get {
				return m_lstInterfaceTable;
			}
		}

		/// <summary>
		/// Returns a new array each call, or null when there are no tables, so callers must check
		/// for null before iterating; each Child converts implicitly to its InterfaceTable.
		/// </summary>
		public InterfaceTable[] InterfaceTables
		{
			get
			{
				if (m_lstInterfaceTable.Count == 0)
				{
					return null;
				}

				InterfaceTable[] ret = new InterfaceTable[m_lstInterfaceTable.Count];
				for (int i = 0; i < m_lstInterfaceTable.Count; i++)
				{
					ret[i] = m_lstInterfaceTable[i];
				}

				return ret;
			}
			// Detaches every current table from its From and To objects before clearing the list,
			// then wraps each new table in a Child owned by this container and binds it at once;
			// value must not be null.
			set
			{
				foreach (Child<InterfaceTable, Update> child in m_lstInterfaceTable)
				{
					InterfaceTable table = child;
					table.FromReference = null;
					table.ToReference = null;
				}

				m_lstInterfaceTable.Clear();

				foreach (InterfaceTable it in value)
				{
					it.SetContainer(null, true);
					Child<InterfaceTable, Update> child = new Child<InterfaceTable, Update>(this, it);
					m_lstInterfaceTable.Add(child);
					BindInterface(it);
				}
			}
		}

		/// <summary>
		/// Called by the two named constructors, so an override runs before the subclass
		/// constructor body; empty here.
		/// </summary>
		public virtual void InitInterfaceTable()
		{
		}

		#region -----Link-----
		/// <summary>
		/// On LINK_DESTROY, a table whose From side is the destroyed Reference is unlinked and
		/// removed, while a table whose To side matches only has To cleared. Any other notification
		/// sent by one of this container's own tables rebinds that table.
		/// </summary>
		public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
			base.LinkRequestUpdate(objNotifier, arg);

			if (arg.Reason == NotifyReason.LINK_DESTROY)
			{
				for (int i = 0; i < m_lstInterfaceTable.Count; i++)
				{
					if (objNotifier == (m_lstInterfaceTable[i].Object.FromReference as Reference))
					{
						m_lstInterfaceTable[i].Object.FromReference = null;
						m_lstInterfaceTable[i].Object.ToReference = null;
						m_lstInterfaceTable[i].Object = null;
						m_lstInterfaceTable[i] = null;
						m_lstInterfaceTable.RemoveAt(i);
						// Steps back so the element shifted into slot i is checked next; for
						// example, removing index 1 of 3 moves the old index 2 down to 1.
						i--;
					}
					else if (objNotifier == (m_lstInterfaceTable[i].Object.ToReference as Reference))
					{
						m_lstInterfaceTable[i].Object.ToReference = null;
					}
				}
			}
			else if (objNotifier is InterfaceTable)
			{
				foreach (InterfaceTable it in InterfaceTables)
				{
					if (objNotifier == it)
					{
						BindInterface(it);
						break;
					}
				}
			}

			// Forwarded after the table handling above, with this container as sender.
			if (arg.Reason == NotifyReason.UPDATED)
			{
				base.raise_OnUpdate(this, arg);
			}
		}
		#endregion

		#region -----Binding-----
		/// <summary>
		/// Rebinds every table, and does nothing when InterfaceTables returns null because there
		/// are none.
		/// </summary>
		public void BindInterface()
		{
			if (InterfaceTables == null)
			{
				return;
			}

			foreach (InterfaceTable it in InterfaceTables)
			{
				BindInterface(it);
			}
		}
		

		/// <summary>
		/// Subclass hook that applies one From-To pairing; the base does nothing and reports true.
		/// </summary>
		protected virtual bool BindInterface(ObjectBase obFrom, ObjectBase obTo)
		{
			return true;
		}

		protected void BindInterface(InterfaceTable table)
		{
			BindInterface(table.FromReference, table.ToReference);
		}
		#endregion

		#region -----IIdentify implementation-----
		/// <summary>
		/// Names starting with the name separator are resolved from the document root, and all
		/// other names locally; an empty string throws on strName[0].
		/// </summary>
		public ObjectBase Find(string strName)
		{
			if (strName == null)
			{
				throw new ArgumentNullException();
			}

			if (strName[0] == INamedImpl.NameSeperator)
			{
				return base.Document.Find(strName);
			}

			return FindLocal(strName);
		}
		
		/// <summary>
		/// The reserved name "*Instance" maps to the Instance itself, matching
		/// GetUnnamedObjectName; any other name is looked up inside the Instance.
		/// </summary>
		public virtual ObjectBase FindLocal(string strName)
		{
			if (strName.Equals("*Instance"))
			{
				return Instance;
			}

			return m_Instance.Object.FindLocal(strName);
		}

		public string GetNewEntityName(string strPrefix)
		{
			throw new NotImplementedException();
		}

		public string GetNewEntityName(string strPrefix, bool bUseUnderLine, int nNumFigure)
		{
			throw new NotImplementedException();
		}

		public string GetNewEntityName(string strPrefix, bool bUseUnderLine, int nNumFigure, int nStartIndex)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Gives the Instance its reserved name so that FindLocal can resolve it back; other
		/// objects get an empty string.
		/// </summary>
		public virtual string GetUnnamedObjectName(object obUnnamed)
		{
			if (obUnnamed == Instance)
			{
				return "*Instance";
			}

			return string.Empty;
		}
		#endregion

		#region -----IDocumentOwner implementation-----
		/// <summary>
		/// Reports the source document of the Instance's assembly as owned by this container.
		/// </summary>
		void IDocumentOwner.GetOwnedDocuments(LinkedList<Document> lstOwned)
		{
			lstOwned.AddLast((Document)Instance.Assembly.OriginalDocument);
		}
		#endregion

		public virtual void Redraw()
		{
		}
		
		#region -----IReferencable implementation-----
		void IReferencable.Instantiate(Reference reference, Canvas canvas)
		{
			throw new NotImplementedException();
		}

		void IReferencable.MakeReference(LinkedList<Reference> lstRef)
		{
			MakeReferenceImpl(lstRef);
		}
		
		bool IReferencable.Referencable
		{
			get
			{
				return true;
			}
		}
		
		bool IReferencable.Visible
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Adds a Reference to this container first, then lets each reference in the Instance
		/// append its own, so nested contents follow their container.
		/// </summary>
		protected virtual void MakeReferenceImpl(LinkedList<Reference> lstRef)
		{
			lstRef.AddLast(new Reference(this)); //자신을 추가

			foreach (Reference r in Instance.References)
			{
				((IReferencable)r).MakeReference(lstRef); //Make reference -- recursive				
			}
		}
		#endregion

		#region -----IOpenEventCallback implementation-----
		public virtual void PostOpenDocumentAfterHookEvent()
		{
		}
		#endregion

		#region -----IVisible implementation-----
		[XmlIgnore]
		public Layer Layer
		{
			get
			{
				return GetLayerImpl();
			}
			set
			{
				SetLayerImpl(value);
			}
		}
		
		public virtual bool FaceVisible
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Reports the active layer unless some non-material reference sits on a layer and none
		/// sits on the active one, in which case it reports the hidden layer. For example,
		/// references on layers A and B with A active give active; both on B give hidden; no
		/// references give active.
		/// </summary>
		protected virtual Layer GetLayerImpl()
		{
			bool bIn = false;
			Layer layActive = ((Document3D)base.Document).LayerManager.ActiveLayer;
			Layer layHidden = ((Document3D)base.Document).LayerManager.HiddenLayer;
			
			if (Instance != null && Instance.References != null)
			{
				foreach (Reference r in Instance.References)
				{
					if (!(r.Prototype is IMaterial))
					{
						Layer lay = ((IVisible)r).Layer;
						if (lay != null)
						{
							bIn = true;
							if (lay == layActive)
							{
								bIn = false;
								break;
							}
						}
					}
				}
			}

			if (bIn)
			{
				return layHidden;
			}
			else
			{
				return layActive;
			}
		}

		/// <summary>
		/// Moves every reference to the given layer, with ReverseVisible set only while each
		/// assignment runs.
		/// </summary>
		protected virtual void SetLayerImpl(Layer layer)
		{
			Reference[] references = Instance.References;
			foreach (Reference refer in references)
			{
				refer.ReverseVisible = true;
				((IVisible)refer).Layer = layer;
				refer.ReverseVisible = false;
			}
		}
		#endregion

		public virtual bool IsDestroyContainer()
		{
			return false;
		}

		#region -----ITransformable implementation-----
		/// <summary>
		/// Offers this container as a single transform target, or as a parametric one when the
		/// Instance's transformation is parameterized.
		/// </summary>
		void ITransformable.CanBeTransformed(QueryTransform query)
		{
			if (!Instance.Transformation.IsParameterized)
			{ // 파라메트릭 설계가 아닐 경우 single
				query.AddData(query.Single, this);
			}
			else
			{ // 파라메트릭 설계일 경우 singleparam
				query.AddData(query.SingleParam, this);
			}
		}

		void ITransformable.Transform(TMatrix matT)
		{
			TransformImpl(matT);
		}

		/// <summary>
		/// Marks the container modified first, then multiplies the current matrix by matT (current
		/// * matT) and replaces the Instance's transformation with a TransformMatrix built from the
		/// product, whatever kind it was before.
		/// </summary>
		protected virtual void TransformImpl(TMatrix matT)
		{
			SetModified();

			TransformBase transfOrg = Instance.Transformation;
			TMatrix tmatrix = transfOrg.TransformationMatrix * matT;
			TransformMatrix transfMatrix = new TransformMatrix(tmatrix);

			Instance.Transformation = transfMatrix;
		}
		#endregion

		#region -----IEventProvider implementation-----
		/// <summary>
		/// Starts from the base targets, adds each reference's update targets that are neither
		/// already present nor skipped, then adds the non-skipped objects from each reference's
		/// destroy-target list.
		/// </summary>
		public override List<IEventProvider> GetTargetListForUpdate()
		{
			List<IEventProvider> list = base.GetTargetListForUpdate();
			List<IEventProvider> lst = new List<IEventProvider>();
			lst.AddRange(list);

			foreach (Reference refer in Instance.References)
			{
				List<IEventProvider> lstInstanceRefersTarget = refer.GetTargetListForUpdate();
				foreach (IEventProvider ob in lstInstanceRefersTarget)
				{
					if (!lst.Contains(ob) && !ob.SkipUpdateObject())
					{
						lst.Add(ob);
					}
				}

				List<ObjectBase> containers = refer.UntypedEventCore.GetInvocationDestroyTargetList();
				foreach (ObjectBase ob in containers)
				{
					if (!ob.SkipUpdateObjectImpl())
					{
						lst.Add(ob);
					}
				}
			}

			return lst;
		}

		#endregion

		#region -----IAssemblyOwner implementation-----
		Document IAssemblyOwner.Owner
		{
			get
			{
				return Instance.Assembly.OriginalDocument;
			}
		}

		void IAssemblyOwner.ProcessDuplicateReference(Reference refer)
		{
			ProcessDuplicateReferenceImpl(refer);
		}

		protected internal virtual void ProcessDuplicateReferenceImpl(Reference refer)
		{
			throw new NotImplementedException();
		}
		#endregion

		#region -----IInterfaceTable implementation-----
		InterfaceTable[] IInterfaceTable.InterfaceTables
		{
			get
			{
				return InterfaceTables;
			}
		}		
		#endregion

		#region -----Post'ers-----
		/// <summary>
		/// After insertion, records a creation history event with the source document's path when
		/// the Instance, its assembly and that document all exist.
		/// </summary>
		public override void PostAddToDocument()
		{
			base.PostAddToDocument();

			if (Instance != null && Instance.Assembly != null && Instance.Assembly.OriginalDocument != null)
			{
				CreatedInstanceContainerHistEvent e = new CreatedInstanceContainerHistEvent(Instance.Assembly.OriginalDocument.FilePath);
				InstanceContainerHistEventBase.AddEventCore(base.Document, e);
			}
		}

		/// <summary>
		/// Only a call with both arguments null records the removal event; notifications from
		/// linked objects pass straight to the base.
		/// </summary>
		public override void LinkRequestDestroy(object objNotifier, LinkEventArgs arg)
		{
			if (objNotifier == null && arg == null)
			{
				if (Instance != null && Instance.Assembly != null && Instance.Assembly.OriginalDocument != null)
				{
					RemovedInstanceContainerHistEvent e = new RemovedInstanceContainerHistEvent(Instance.Assembly.OriginalDocument.FilePath);
					InstanceContainerHistEventBase.AddEventCore(base.Document, e);
				}
			}

			base.LinkRequestDestroy(objNotifier, arg);
		}
		#endregion

		#region -----IEntityRelation implementation-----
		/// <summary>
		/// For each reference that is an IEntityRelation, adds the reference itself followed by its
		/// own children, giving a depth-first list.
		/// </summary>
		protected virtual IEnumerable<ObjectBase> GetChildListImpl()
		{
			List<ObjectBase> lstChild = new List<ObjectBase>();

			Reference[] refers = Instance.References;
			foreach (Reference r in refers)
			{
				IEntityRelation ie = r as IEntityRelation;
				if (ie != null)
				{
					lstChild.Add(ie as ObjectBase);
					lstChild.AddRange(ie.GetChildList());
				}
			}

			return lstChild;
		}

		IEnumerable<ObjectBase> IEntityRelation.GetChildList()
		{
			return GetChildListImpl();
		}
		#endregion

		/// <summary>
		/// Pairs a From object with a To object, and SelectName starts as the From reference's full
		/// name. The m_lnk fields only carry values from deserialized data and are moved into the
		/// current links in OnDeserialization.
		/// </summary>
		[Serializable]
		public class InterfaceTable : LinkContainer
		{
			#region -----Varaibles-----
			/// <summary>
			/// Read only by the Obsolete properties; emptied after deserialization.
			/// </summary>
			private Link<ObjectBase, None, Update, None> m_lnkReferenceFrom;
			private Link<ObjectBase, None, Update, None> m_lnkReferenceTo;
			private Link<ObjectBase, Update, Update, None> m_ReferenceFrom;
			private Link<ObjectBase, Update, Update, None> m_ReferenceTo;
			private string m_strSelectName;
			#endregion

			#region -----Constructor-----
			public InterfaceTable()
			{
				m_ReferenceFrom = new Link<ObjectBase, Update, Update, None>(this);
				m_ReferenceTo = new Link<ObjectBase, Update, Update, None>(this);
			}

			public InterfaceTable(ObjectBase from, ObjectBase to)
			{
				m_ReferenceFrom = new Link<ObjectBase, Update, Update, None>(this, from);
				m_ReferenceTo = new Link<ObjectBase, Update, Update, None>(this, to);
				// Casts from to Reference, so from must be a Reference here.
				SelectName = ((Reference)from).FullName;
			}
			#endregion

			#region -----Properties-----
			[Obsolete]
			public ObjectBase ReferenceFrom
			{
				get
				{
					return m_lnkReferenceFrom.Object;
				}
				set
				{
					m_lnkReferenceFrom.Object = value;
				}
			}

			[Obsolete]
			public ObjectBase ReferenceTo
			{
				get
				{
					return m_lnkReferenceTo.Object;
				}
				set
				{
					m_lnkReferenceTo.Object = value;
				}
			}

			[XmlElement(typeof(Linker<ObjectBase>))]
			public ObjectBase FromReference
			{
				get
				{
					return m_ReferenceFrom.Object;
				}
				set
				{
					m_ReferenceFrom.Object = value;
				}
			}

			[XmlElement(typeof(Linker<ObjectBase>))]
			public ObjectBase ToReference
			{
				get
				{
					return m_ReferenceTo.Object;
				}
				set
				{
					m_ReferenceTo.Object = value;
				}
			}

			public string SelectName
			{
				get
				{
					return m_strSelectName;
				}
				set
				{
					m_strSelectName = value;
				}
			}
			#endregion

			#region -----IEventProvider Members-----
			/// <summary>
			/// Tells listeners while the destroyed side is still set, so the container can find it,
			/// then clears whichever side was destroyed, To checked first. A bind request from the
			/// To side goes up to the owning container.
			/// </summary>
			public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
			{
				if (arg.Reason == NotifyReason.LINK_DESTROY)
				{
					base.raise_OnUpdate(objNotifier, new LinkEventArgs(NotifyReason.LINK_DESTROY));
					if (ToReference == objNotifier)
					{
						ToReference = null;
					}
					else if (FromReference == objNotifier)
					{
						FromReference = null;
					}
				}
				else if (ToReference == objNotifier && Owner != null && arg.Reason == NotifyReason.REQ_BIND)
				{
					Owner.LinkRequestUpdate(this,arg);
				}
			}
			#endregion

			#region -----IDeserializationCallback Members-----
			/// <summary>
			/// Moves values from the legacy links into newly created current links, then drops the
			/// legacy links so they are not migrated again. Exceptions are written to Trace and not
			/// rethrown, so the table keeps whatever had been migrated so far.
			/// </summary>
			protected override void OnDeserialization(object sender)
			{
				try
				{
					base.OnDeserialization(sender);

					if (m_lnkReferenceFrom != null)
					{
						// Creates a fresh From link, so the legacy value is what ends up in it.
						m_ReferenceFrom = new Link<ObjectBase, Update, Update, None>(this);
						if (m_lnkReferenceFrom.Object != null)
						{
							FromReference = m_lnkReferenceFrom.Object;
						}
						m_lnkReferenceFrom.Object = null;
						m_lnkReferenceFrom = null;
					}

					if (m_lnkReferenceTo != null)
					{
						m_ReferenceTo = new Link<ObjectBase, Update, Update, None>(this);
						if (m_lnkReferenceTo.Object != null)
						{
							ToReference = m_lnkReferenceTo.Object;
						}
						m_lnkReferenceTo.Object = null;
						m_lnkReferenceTo = null;
					}
				}
				catch (Exception e)
				{
					Trace.WriteLine(e.ToString());
				}
			}
			#endregion
		}
	}
}
