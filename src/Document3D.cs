using System;
using System.Collections.Generic;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A model document: its objects, layers, symmetry settings, assembly interfaces, the active
	/// simulation configuration (its enable manager) and its undo history.
	/// </summary>
	[Serializable]
	public class Document3D : Document, IInterfaceSupport, IRelatedDocument, IUnitChange
	{
		/// <summary>
		/// How a model file is laid out.
		/// </summary>
		public enum FileFormat
		{
			Normal,
			Symmetry,
		}

		private readonly Child<InterfaceManager, Update> m_interfaces;

		private readonly Child<SimulationConfiguration, None> m_config;

		private readonly List<string> m_lstInterfaceXml = new List<string>();

		[NonSerialized]
		private List<Document> m_lstDependent = new List<Document>();

		public Document3D()
		{
			m_interfaces = new Child<InterfaceManager, Update>(this, new InterfaceManager());
			m_config = new Child<SimulationConfiguration, None>(this);
			LayerManager = new LayerManager();
		}

		public Document3D(Unit unit)
			: this()
		{
			SetUnit(unit);
		}

		public FileFormat Format { get; set; }

		public bool UseSymmetric { get; set; }

		public Plane SymmetricPlane { get; set; }

		public string TemplatePath { get; set; }

		public LayerManager LayerManager { get; private set; }

		/// <summary>
		/// The active simulation configuration; it keeps which objects are switched off.
		/// </summary>
		public SimulationConfiguration SimulationConfiguration
		{
			get { return m_config.Object; }
			set { m_config.Object = value; }
		}

		public InterfaceManager Interfaces
		{
			get { return m_interfaces.Object; }
		}

		void IInterfaceSupport.Initialize()
		{
			m_lstInterfaceXml.Clear();
		}

		/// <summary>
		/// The interface entries, as InterfaceManager.MakeXml writes them.
		/// </summary>
		public IList<string> InterfaceXmls
		{
			get { return m_lstInterfaceXml.AsReadOnly(); }
		}

		public void AddInterface(string strXml)
		{
			if (!m_lstInterfaceXml.Contains(strXml))
				m_lstInterfaceXml.Add(strXml);
		}

		public void RemoveInterface(string strXml)
		{
			m_lstInterfaceXml.Remove(strXml);
		}

		/// <summary>
		/// The entry of the same key takes the new names.
		/// </summary>
		public void RenameInterface(string strXml)
		{
			string strKey = new System.Xml.XmlDocument { InnerXml = strXml }.DocumentElement.GetAttribute("Key");
			int i = m_lstInterfaceXml.FindIndex(s => new System.Xml.XmlDocument { InnerXml = s }.DocumentElement.GetAttribute("Key") == strKey);
			if (i < 0)
				m_lstInterfaceXml.Add(strXml);
			else
				m_lstInterfaceXml[i] = strXml;
		}

		/// <summary>
		/// The assembly side of the interfaces is the host's; the list above is all the model keeps.
		/// </summary>
		public void ReInitInterfaceForAssembly()
		{
		}

		/// <summary>
		/// Puts a newly made object (a symmetric twin) into this document unless it is there.
		/// </summary>
		public void AddNewReference(ObjectBase ob)
		{
			if (!System.Linq.Enumerable.Contains(Children, ob))
				Add(ob);
		}

		public Assembly CreateAssembly()
		{
			return new Assembly(this);
		}

		/// <summary>
		/// A child's navigator entry changed: the host's views hear it.
		/// </summary>
		public void ChildUpdate(ObjectBase ob, string strInfo)
		{
			raise_OnChildUpdated(ob, new DocumentEventArgs(strInfo));
		}

		/// <summary>
		/// A property document lists this document as one that references it.
		/// </summary>
		void IRelatedDocument.RegisterDependentDocument(Document doc)
		{
			if (null == doc)
				return;
			if (!m_lstDependent.Contains(doc))
				m_lstDependent.Add(doc);
			PropertyDocumentBase propDoc = doc as PropertyDocumentBase;
			if (null != propDoc)
				propDoc.AddReferenceDocument(this);
		}

		void IRelatedDocument.UnregisterDependentDocument(Document doc)
		{
			m_lstDependent.Remove(doc);
			PropertyDocumentBase propDoc = doc as PropertyDocumentBase;
			if (null != propDoc)
				propDoc.RemoveReferenceDocument(this);
		}

		/// <summary>
		/// The documents this one depends on are not saved with it; after a load they are those
		/// its children own.
		/// </summary>
		protected override void OnDeserialization(object sender)
		{
			base.OnDeserialization(sender);
			m_lstDependent = new List<Document>();
			LinkedList<Document> lstOwned = new LinkedList<Document>();
			foreach (ObjectBase ob in Children)
			{
				IDocumentOwner owner = ob as IDocumentOwner;
				if (null != owner)
					owner.GetOwnedDocuments(lstOwned);
			}
			foreach (Document doc in lstOwned)
				((IRelatedDocument)this).RegisterDependentDocument(doc);
		}

		void IUnitChange.ChangeUnit(Unit unit)
		{
			SetUnit(unit);
		}
	}
}
