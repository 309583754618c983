using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Base of every model object: a key in the global registry, a life state, a document found
	/// through its owners, and the notices of being added, removed and destroyed.
	/// </summary>
	[Serializable]
	public abstract class ObjectBase : LinkContainer, IEventProvider, IObject, IOwned
	{
		/// <summary>
		/// Key of an object, pointer-sized.
		/// </summary>
		[Serializable]
		public struct ConvertKey
		{
			private ulong m_value;

			internal ConvertKey(ulong value)
			{
				m_value = value;
			}

			public ulong ToUInt64()
			{
				return m_value;
			}

			public static implicit operator uint(ConvertKey key)
			{
				return (uint)key.m_value;
			}

			public static implicit operator nuint(ConvertKey key)
			{
				return (nuint)key.m_value;
			}

			public static implicit operator ConvertKey(UIntPtr ptr)
			{
				return new ConvertKey(ptr.ToUInt64());
			}
		}

		private static readonly Dictionary<ulong, WeakReference> g_registry = new Dictionary<ulong, WeakReference>();

		private static ulong g_nLastKey = 0;

		private ConvertKey m_key;

		private ObjectStateType m_state = ObjectStateType.CREATE;

		private readonly Dictionary<string, AttributeBase> m_attributes = new Dictionary<string, AttributeBase>();

		/// <summary>
		/// The layer of an IVisible object (see IVisibleImpl).
		/// </summary>
		internal Layer m_layer;

		[field: NonSerialized]
		public event EventHandler<AddToDocEventArgs> OnAdded;

		[field: NonSerialized]
		public event EventHandler<RemoveFromDocEventArgs> OnRemoved;

		protected ObjectBase()
		{
			Key = new ConvertKey(++g_nLastKey);
		}

		public static ObjectBase GetObjectByKey(nuint key)
		{
			WeakReference wr;
			if (g_registry.TryGetValue((ulong)key, out wr))
				return wr.Target as ObjectBase;
			return null;
		}

		[XmlIgnore]
		public ConvertKey Key
		{
			get
			{
				return m_key;
			}
			protected set
			{
				WeakReference wr;
				if (g_registry.TryGetValue(m_key.ToUInt64(), out wr) && wr.Target == this)
					g_registry.Remove(m_key.ToUInt64());
				m_key = value;
				g_registry[m_key.ToUInt64()] = new WeakReference(this);
				if (g_nLastKey < m_key.ToUInt64())
					g_nLastKey = m_key.ToUInt64();
			}
		}

		/// <summary>
		/// A loaded object keeps its key unless a live object already holds it. An undo snapshot
		/// is no live object and takes no key.
		/// </summary>
		[OnDeserialized]
		private void OnDeserializedKey(StreamingContext context)
		{
			if (context.Context is UndoRedoSerializeContext)
				return;
			ObjectBase ob = GetObjectByKey((nuint)m_key.ToUInt64());
			if (null != ob && ob != this)
			{
				Key = new ConvertKey(++g_nLastKey);
			}
			else
			{
				Key = m_key;
			}
		}

		/// <summary>
		/// The document of the nearest owner that is one. An object still being created that no one
		/// owns yet belongs to the current document (InstanceContainer's path constructor needs it).
		/// </summary>
		[XmlIgnore]
		public Document Document
		{
			get
			{
				for (LinkContainer c = Owner; null != c; c = c.Owner)
				{
					Document doc = c as Document;
					if (null != doc)
						return doc;
				}
				return ObjectStateType.CREATE == m_state && null == Owner ? g_docCurrent : null;
			}
		}

		[ThreadStatic]
		private static Document g_docCurrent;

		/// <summary>
		/// The session's current document on this thread: the one new objects are created for
		/// until a document takes them in. The host sets it (and resets it to null); null by default.
		/// </summary>
		public static Document CurrentDocument
		{
			get { return g_docCurrent; }
			set { g_docCurrent = value; }
		}

		object IOwned.Owner
		{
			get { return Owner; }
		}

		[XmlIgnore]
		public ObjectStateType ObjectState
		{
			get { return m_state; }
		}

		[XmlIgnore]
		public IDictionary<string, AttributeBase> Attributes
		{
			get { return m_attributes; }
		}

		[XmlIgnore]
		public ObjectEventCore UntypedEventCore
		{
			get { return m_core; }
		}

		[XmlIgnore]
		public virtual bool IsExternable
		{
			get { return false; }
		}

		public event EventHandler<LinkEventArgs> OnUpdate
		{
			add { m_core.Update += value; }
			remove { m_core.Update -= value; }
		}

		public event EventHandler<LinkEventArgs> OnDestroy
		{
			add { m_core.Destroy += value; }
			remove { m_core.Destroy -= value; }
		}

		public virtual void Initialize(Unit.ConvertFactor factor)
		{
		}

		/// <summary>
		/// Runs after an undo or redo restored this object from ob's state.
		/// </summary>
		public virtual bool FixUp(ObjectBase ob)
		{
			return true;
		}

		public virtual void SetOldNameWithNewEntity(ObjectBase obNew, ObjectBase obOld)
		{
		}

		public virtual void LinkAddedToDocument(object objNotifier, AddToDocEventArgs arg)
		{
		}

		public virtual List<IEventProvider> GetTargetListForUpdate()
		{
			return new List<IEventProvider> { this };
		}

		public virtual bool SkipUpdateObjectImpl()
		{
			return false;
		}

		bool IEventProvider.SkipUpdateObject()
		{
			return SkipUpdateObjectImpl();
		}

		public virtual void PostAddToDocument()
		{
		}

		/// <summary>
		/// Called by the document that takes this object in.
		/// </summary>
		internal void AddedToDocument(Document doc)
		{
			m_state = ObjectStateType.NORMAL;
			OwnedChanged();
			AddToDocEventArgs arg = new AddToDocEventArgs(doc);
			LinkAddedToDocument(doc, arg);
			EventHandler<AddToDocEventArgs> h = OnAdded;
			if (null != h)
				h(this, arg);
			PostAddToDocument();
		}

		/// <summary>
		/// Called by the document that lets this object go.
		/// </summary>
		internal void RemovedFromDocument(Document doc)
		{
			EventHandler<RemoveFromDocEventArgs> h = OnRemoved;
			if (null != h)
				h(this, new RemoveFromDocEventArgs(doc));
		}

		internal override void SetModifiedInternal()
		{
			SetModified();
		}

		protected new virtual void SetModified()
		{
			SetModified(ModifiedResult.ModifiedType.CHANGE);
		}

		protected virtual void SetModified(ModifiedResult.ModifiedType type)
		{
			SetModified(type, Document);
		}

		/// <summary>
		/// Records this object's state for undo before the change, then marks the document
		/// modified.
		/// </summary>
		public void SetModified(ModifiedResult.ModifiedType type, Document doc)
		{
			if (null == doc)
				return;
			History.HistoryManager.RecordModified(this, doc);
			doc.Modified = true;
		}

		/// <summary>
		/// Marks the document modified without recording undo.
		/// </summary>
		protected void SetModifiedCore()
		{
			Document doc = Document;
			if (null != doc)
				doc.Modified = true;
		}

		public void DestroyObject()
		{
			DestroyObject(new DestroyEventArgs(DestroyType.BOTH));
		}

		/// <summary>
		/// Records the object as it was in its document, raises the destroy notice, then lets go
		/// of every link and destroys the owned children; what the destruction reaches is
		/// recorded in the same undo step.
		/// </summary>
		public void DestroyObject(DestroyEventArgs arg)
		{
			if (ObjectStateType.DELETE == m_state)
				return;
			History.HistoryManager.RunStep(null, null, delegate
			{
				SetModified(ModifiedResult.ModifiedType.TOPOLOGY, Document);
				m_state = ObjectStateType.DELETE;
				// (null, null) tells the object of its own removal (InstanceContainer,
				// SymmetricManager), while it is still in its document.
				LinkRequestDestroy(null, null);
				raise_OnDestroy(this, arg);
				DestroyLinks();
				SetOwner(null);
			});
		}

		protected void raise_OnDestroy(object sender, LinkEventArgs arg)
		{
			m_core.RaiseDestroy(sender, arg);
		}

		protected static void WriteVariable(string strName, Variable var, XmlWriter writer)
		{
			ITemplateObjectImpl.WriteVariable(strName, var, writer, false);
		}

		protected static void ReadVariable(string strName, Variable var, XmlReader reader)
		{
			ITemplateObjectImpl.ReadVariable(strName, var, reader, false);
		}

		/// <summary>
		/// Reads the XML into ob, keeping the objects whose key nodes match (see
		/// Utility.Serialization).
		/// </summary>
		public static ObjectBase UpdateContents(XmlReader reader, ObjectBase ob, string strElementName)
		{
			return Utility.Serialization.UpdateContents(reader, ob, strElementName);
		}
	}
}
