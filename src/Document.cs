using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using IXRANEX.Managed.History;
using IXRANEX.Managed.Operation;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A document: owns its objects as children, keeps its unit and its modified flag, and is
	/// found again by its file path while it is open.
	/// </summary>
	[Serializable]
	public abstract class Document : Container, IHistorySupport
	{
		private static readonly Dictionary<string, Document> g_dicOpen = new Dictionary<string, Document>(StringComparer.OrdinalIgnoreCase);

		private readonly List<Child<ObjectBase, Update, Destroy>> m_lstChild = new List<Child<ObjectBase, Update, Destroy>>();

		private Unit m_unit = new Unit();

		[NonSerialized]
		private string m_strFilePath;

		[NonSerialized]
		private HistoryManager m_history;

		private static readonly Dictionary<string, Func<string, Document>> g_dicReader = new Dictionary<string, Func<string, Document>>(StringComparer.OrdinalIgnoreCase);

		[field: NonSerialized]
		public event EventHandler<DocumentEventArgs> OnChildAdded;

		/// <summary>
		/// A child's navigator entry changed, so the host's views show it anew.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler<DocumentEventArgs> OnChildUpdated;

		public static Document Open(string strPath, bool b)
		{
			return Open(strPath, null);
		}

		/// <summary>
		/// The document open for that path (relative to strDirectory), else the file read by the
		/// reader registered for its extension.
		/// </summary>
		public static Document Open(string strPath, string strDirectory)
		{
			string strAbsPath = null == strDirectory ? System.IO.Path.GetFullPath(strPath) : Utility.Path.GetAbsolutePath(strPath, strDirectory);
			Document doc = GetOpenDocument(strAbsPath);
			if (null != doc)
				return doc;

			Func<string, Document> reader;
			g_dicReader.TryGetValue(System.IO.Path.GetExtension(strAbsPath), out reader);
			if (null == reader)
				throw new NotSupportedException("No document reads " + strAbsPath + ".");
			doc = reader(strAbsPath);
			doc.FilePath = strAbsPath;
			return doc;
		}

		/// <summary>
		/// Open reads files of this extension (".ext") with reader, given the absolute path; e.g.
		/// Document.ReadBinary for model documents.
		/// </summary>
		public static void RegisterFileType(string strExtension, Func<string, Document> reader)
		{
			g_dicReader[strExtension] = reader;
		}

		/// <summary>
		/// Reads a document that Save wrote; file properties are found relative to its folder.
		/// </summary>
		public static Document ReadBinary(string strPath)
		{
			StreamingContext context = new StreamingContext(StreamingContextStates.File,
				new LoadSerializeContext(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(strPath))));
			using (FileStream stm = new FileStream(strPath, FileMode.Open, FileAccess.Read))
				return (Document)new BinaryFormatter(null, context).Deserialize(stm);
		}

		public static Document TryOpen(string strPath, string strDirectory, bool b)
		{
			try
			{
				return Open(strPath, strDirectory);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public string FilePath
		{
			get
			{
				return m_strFilePath;
			}
			protected set
			{
				if (null != m_strFilePath)
					g_dicOpen.Remove(m_strFilePath);
				m_strFilePath = null == value ? null : System.IO.Path.GetFullPath(value);
				if (null != m_strFilePath)
					g_dicOpen[m_strFilePath] = this;
			}
		}

		/// <summary>
		/// The open document of that absolute path, or null.
		/// </summary>
		protected static Document GetOpenDocument(string strAbsolutePath)
		{
			Document doc;
			g_dicOpen.TryGetValue(System.IO.Path.GetFullPath(strAbsolutePath), out doc);
			return doc;
		}

		public virtual bool Modified { get; set; }

		public HistoryManager HistoryManager
		{
			get
			{
				if (null == m_history)
					m_history = new HistoryManager(this);
				return m_history;
			}
		}

		internal override void SetModifiedInternal()
		{
			Modified = true;
		}

		public virtual SessionOverride DocumentSessionOverride
		{
			get { return null; }
		}

		public virtual bool CanClose
		{
			get { return true; }
		}

		public Unit GetCopyOfUnit()
		{
			return m_unit.Clone();
		}

		protected virtual void SetUnit(Unit unit)
		{
			m_unit = unit.Clone();
		}

		/// <summary>
		/// From the factory base system (SI) to this document's unit.
		/// </summary>
		public Unit.ConvertFactor InitialConvertFactor
		{
			get { return new Unit.ConvertFactor(new Unit(), m_unit); }
		}

		/// <summary>
		/// Writes the document with binary serialization; file properties are stored relative to
		/// the file's folder. The document keeps its FilePath.
		/// </summary>
		public virtual void Save(string strPath)
		{
			StreamingContext context = new StreamingContext(StreamingContextStates.File,
				new SaveSerializeContext(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(strPath))));
			using (FileStream stm = new FileStream(strPath, FileMode.Create, FileAccess.Write))
				new BinaryFormatter(null, context).Serialize(stm, this);
		}

		/// <summary>
		/// The host's views show the object's entry anew with its enabled state.
		/// </summary>
		public void UpdateEnable(ObjectBase ob, bool bEnable)
		{
			INavigatorItem navItem = ob as INavigatorItem;
			raise_OnChildUpdated(ob, new DocumentEventArgs(null == navItem ? null : navItem.GetModelNavigatorInformation()));
		}

		protected override ObjectBase FindChild(string strName)
		{
			return FindLocal(strName);
		}

		public virtual ObjectBase FindLocal(string strName)
		{
			return System.Linq.Enumerable.FirstOrDefault(Children, ob => INamedImpl.HasName(ob, strName));
		}

		/// <summary>
		/// Takes the object in as a child: its document is this one from now on.
		/// </summary>
		public virtual void Add(ObjectBase obj)
		{
			IsTypeSupported(obj.GetType());
			m_lstChild.Add(new Child<ObjectBase, Update, Destroy>(this, obj));
			obj.AddedToDocument(this);
			Modified = true;
			INavigatorItem navItem = obj as INavigatorItem;
			raise_OnChildAdded(obj, new DocumentEventArgs(null == navItem ? null : navItem.GetModelNavigatorInformation()));
		}

		/// <summary>
		/// The objects this document holds as children.
		/// </summary>
		public IEnumerable<ObjectBase> Children
		{
			get
			{
				foreach (Child<ObjectBase, Update, Destroy> child in m_lstChild)
					yield return child.Object;
			}
		}

		/// <summary>
		/// A child that is destroyed leaves the document.
		/// </summary>
		public override void LinkRequestDestroy(object objNotifier, LinkEventArgs arg)
		{
			Child<ObjectBase, Update, Destroy> child = m_lstChild.Find(c => c.Object == objNotifier);
			if (null != child)
			{
				m_lstChild.Remove(child);
				ObjectBase ob = child.Object;
				child.Release();
				ob.RemovedFromDocument(this);
				Modified = true;
			}
			base.LinkRequestDestroy(objNotifier, arg);
		}

		public virtual void IsTypeSupported(Type type)
		{
		}

		public virtual View CreateView(nuint hWnd)
		{
			return null;
		}

		protected virtual void OnPostMakeDocument(DocCreateInfo info)
		{
		}

		public virtual void GetData(XmlNode writer)
		{
		}

		public virtual void SetData(XmlNode reader)
		{
		}

		protected void raise_OnChildUpdated(object sender, DocumentEventArgs args)
		{
			EventHandler<DocumentEventArgs> h = OnChildUpdated;
			if (null != h)
				h(sender, args);
		}

		protected void raise_OnChildAdded(object sender, DocumentEventArgs args)
		{
			EventHandler<DocumentEventArgs> h = OnChildAdded;
			if (null != h)
				h(sender, args);
		}

		/// <summary>
		/// A destroyed child of a property document leaves its owned list.
		/// </summary>
		protected void OnChildDestroied(object sender, LinkEventArgs args)
		{
			PropertyDocumentBase propDoc = this as PropertyDocumentBase;
			if (null == propDoc)
				return;
			foreach (var link in propDoc.OwnedList.FindAll(l => l.Object == sender))
			{
				link.Release();
				propDoc.OwnedList.Remove(link);
			}
			((ObjectBase)sender).OnDestroy -= OnChildDestroied;
		}
	}
}
