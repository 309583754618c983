using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A link from an owner to a target. Assigning Object unhooks the old target and hooks the
	/// new one: TUpdate's handler for the owner hears the target's updates, TDestroy's handler
	/// for the owner hears the target's destruction, and TOwnerDestroy's handler for the target
	/// hears the owner's destruction.
	/// </summary>
	[Serializable]
	public class Link<T, TUpdate, TDestroy, TOwnerDestroy> : Linker<T>, ILinkBase, ISerializable
	{
		protected ObjectEventCore m_obj;

		protected ILinkContainer m_objLinkOwner;

		[NonSerialized]
		private EventHandler<LinkEventArgs> m_hUpdate;

		[NonSerialized]
		private EventHandler<LinkEventArgs> m_hDestroy;

		[NonSerialized]
		private EventHandler<LinkEventArgs> m_hOwnerDestroy;

		protected Link()
		{
		}

		public Link(ILinkContainer objParent)
		{
			m_objLinkOwner = objParent;
			LinkContainer owner = objParent as LinkContainer;
			if (null != owner)
				owner.m_links.Add(this);
		}

		public Link(ILinkContainer objParent, T obj)
			: this(objParent)
		{
			Object = obj;
		}

		/// <summary>
		/// An undo snapshot names a target that is an object by its key; a saved file names a
		/// target in another document by that document's path and the target's full name there,
		/// and a missing file fails the load.
		/// </summary>
		protected Link(SerializationInfo info, StreamingContext context)
		{
			m_obj = (ObjectEventCore)info.GetValue("Object", typeof(ObjectEventCore));
			if (context.Context is UndoRedoSerializeContext)
			{
				ulong nKey = info.GetUInt64("key");
				if (0 != nKey)
					m_obj = ObjectBase.GetObjectByKey((nuint)nKey).UntypedEventCore;
			}
			LoadSerializeContext load = context.Context as LoadSerializeContext;
			string strPath = null == load ? null : info.GetString("Path");
			if (null != strPath)
			{
				Document doc = Document.TryOpen(strPath, load.DirectoryName, false);
				if (null == doc)
					throw new System.IO.FileNotFoundException(strPath);
				m_obj = doc.Find(info.GetString("Name")).UntypedEventCore;
			}
			m_objLinkOwner = (ILinkContainer)info.GetValue("Owner", typeof(ILinkContainer));
		}

		public override T Object
		{
			get
			{
				if (null == m_obj)
					return default(T);
				return (T)(object)m_obj.Container;
			}
			set
			{
				UnregisterEvent(false);
				m_obj = (null == (object)value) ? null : ((LinkContainer)(object)value).m_core;
				RegisterEvent(false);
			}
		}

		protected ObjectEventCore LinkedObj
		{
			get { return m_obj; }
		}

		protected LinkContainer Owner
		{
			get { return m_objLinkOwner as LinkContainer; }
		}

		private static EventHandler<LinkEventArgs> Build<TBuilder>(object obj)
		{
			object builder = default(TBuilder);
			if (null == builder)
				builder = Activator.CreateInstance(typeof(TBuilder));
			return ((ILinkContainerEvent.ILinkEventBuilder)builder).CreateLinkEvent(obj);
		}

		protected virtual void RegisterEvent(bool bBackup)
		{
			LinkContainer owner = Owner;
			if (null == m_obj || null == owner)
				return;
			m_hUpdate = Build<TUpdate>(owner);
			m_obj.Update += m_hUpdate;
			m_hDestroy = Build<TDestroy>(owner);
			m_obj.Destroy += m_hDestroy;
			m_hOwnerDestroy = Build<TOwnerDestroy>(m_obj.Container);
			owner.m_core.Destroy += m_hOwnerDestroy;
		}

		protected virtual void UnregisterEvent(bool bBackup)
		{
			if (null != m_obj)
			{
				m_obj.Update -= m_hUpdate;
				m_obj.Destroy -= m_hDestroy;
			}
			if (null != Owner)
				Owner.m_core.Destroy -= m_hOwnerDestroy;
			m_hUpdate = m_hDestroy = m_hOwnerDestroy = null;
		}

		protected virtual void ClearBeforeDeserialize()
		{
		}

		protected virtual void GetChilds(HashSet<ILinkContainer> lstObjs)
		{
			if (null != m_obj)
				m_obj.GetChilds(lstObjs);
		}

		protected virtual IEnumerable<IObject> GetFirstDesignEntities()
		{
			if (null != m_obj)
				return m_obj.GetFirstDesignEntities();
			return new IObject[0];
		}

		/// <summary>
		/// Passes "modified" on to the target.
		/// </summary>
		protected virtual void SetModified()
		{
			if (null != m_obj)
				m_obj.Container.SetModified();
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			UndoRedoSerializeContext undo = context.Context as UndoRedoSerializeContext;
			SaveSerializeContext save = context.Context as SaveSerializeContext;
			ObjectBase ob = null == m_obj ? null : m_obj.Object;
			Document doc = DocumentOf(ob);
			bool bOther = null != save && null != doc && null != doc.FilePath && doc != DocumentOf(Owner);
			info.AddValue("Object", (null != undo && null != ob) || bOther ? null : m_obj);
			if (null != undo)
				info.AddValue("key", undo.Keep(ob));
			if (null != save)
			{
				info.AddValue("Path", bOther ? Utility.Path.GetRelativePath(doc.FilePath, save.DirectoryName) : null);
				info.AddValue("Name", bOther ? (ob is Reference ? ((Reference)ob).PathName : INamedImpl.GetFullName((INamed)ob)) : null);
			}
			info.AddValue("Owner", m_objLinkOwner);
		}

		private static Document DocumentOf(LinkContainer lc)
		{
			while (null != lc && !(lc is Document))
				lc = lc.Owner;
			return (Document)lc;
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			GetObjectData(info, context);
		}

		/// <summary>
		/// Lets go of the target and leaves the owner's links.
		/// </summary>
		internal void Release()
		{
			UnregisterEvent(false);
			m_obj = null;
			if (null != Owner)
				Owner.m_links.Remove(this);
		}

		/// <summary>
		/// The owner is going away: the link lets go of its target.
		/// </summary>
		protected virtual void OwnerDestroyed()
		{
			UnregisterEvent(false);
		}

		LinkContainer ILinkBase.Target
		{
			get { return null == m_obj ? null : m_obj.Container; }
			set { Object = (T)(object)value; }
		}

		ILinkContainer ILinkBase.LinkOwner
		{
			set { m_objLinkOwner = value; }
		}

		void ILinkBase.Register()
		{
			RegisterEvent(false);
		}

		void ILinkBase.ClearBeforeDeserialize()
		{
			ClearBeforeDeserialize();
		}

		void ILinkBase.GetChilds(HashSet<ILinkContainer> lstObjs)
		{
			GetChilds(lstObjs);
		}

		IEnumerable<IObject> ILinkBase.GetFirstDesignEntities()
		{
			return GetFirstDesignEntities();
		}

		void ILinkBase.OwnerDestroyed()
		{
			OwnerDestroyed();
		}

		void ILinkBase.SetModifiedLink()
		{
			SetModified();
		}
	}
}
