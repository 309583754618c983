using System;
using System.Collections.Generic;
using System.Xml;
using IXRANEX.Managed.Operation;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A document: owns its objects as children, keeps its unit and its modified flag, and is
	/// found again by its file path while it is open.
	/// </summary>
	[Serializable]
	public abstract class Document : Container
	{
		private static readonly Dictionary<string, Document> g_dicOpen = new Dictionary<string, Document>(StringComparer.OrdinalIgnoreCase);

		private readonly List<Child<ObjectBase, Update>> m_lstChild = new List<Child<ObjectBase, Update>>();

		private Unit m_unit = new Unit();

		private string m_strFilePath;

		[field: NonSerialized]
		public event EventHandler<DocumentEventArgs> OnChildAdded;

		public static Document Open(string strPath, bool b)
		{
			return Open(strPath, (string)null);
		}

		public static Document Open(string strPath, string strDirectory)
		{
			throw new NotImplementedException();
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
				lock (g_dicOpen)
				{
					if (null != m_strFilePath)
						g_dicOpen.Remove(m_strFilePath);
					m_strFilePath = null == value ? null : System.IO.Path.GetFullPath(value);
					if (null != m_strFilePath)
						g_dicOpen[m_strFilePath] = this;
				}
			}
		}

		/// <summary>
		/// The open document of that absolute path, or null.
		/// </summary>
		protected static Document GetOpenDocument(string strAbsolutePath)
		{
			Document doc;
			lock (g_dicOpen)
				g_dicOpen.TryGetValue(System.IO.Path.GetFullPath(strAbsolutePath), out doc);
			return doc;
		}

		public virtual bool Modified { get; set; }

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

		public virtual void Save(string strPath)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The display of an enabled state is the host's; the model has nothing to refresh.
		/// </summary>
		public void UpdateEnable(ObjectBase ob, bool bEnable)
		{
		}

		protected override ObjectBase FindChild(string strName)
		{
			return FindLocal(strName);
		}

		public virtual ObjectBase FindLocal(string strName)
		{
			foreach (Child<ObjectBase, Update> child in m_lstChild)
			{
				INamed named = child.Object as INamed;
				if (null != named && named.Name == strName)
					return child.Object;
			}
			return null;
		}

		/// <summary>
		/// Takes the object in as a child: its document is this one from now on.
		/// </summary>
		public virtual void Add(ObjectBase obj)
		{
			IsTypeSupported(obj.GetType());
			m_lstChild.Add(new Child<ObjectBase, Update>(this, obj));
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
				foreach (Child<ObjectBase, Update> child in m_lstChild)
					yield return child.Object;
			}
		}

		/// <summary>
		/// A child that is destroyed leaves the document.
		/// </summary>
		public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
			if (arg is DestroyEventArgs)
			{
				Child<ObjectBase, Update> child = m_lstChild.Find(c => c.Object == objNotifier);
				if (null != child)
				{
					m_lstChild.Remove(child);
					ObjectBase ob = child.Object;
					child.Release();
					ob.RemovedFromDocument(this);
					Modified = true;
				}
			}
			base.LinkRequestUpdate(objNotifier, arg);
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
