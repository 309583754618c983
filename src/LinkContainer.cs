using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Owns links to other objects and hears what happens to them. Its notices go through its
	/// event core; its owner is the container that holds it as a child.
	/// </summary>
	[Serializable]
	public class LinkContainer : ILinkContainer, IDeserializationCallback
	{
		/// <summary>
		/// Routes the target's notices to the owner's LinkRequestUpdate.
		/// </summary>
		[Serializable]
		public struct Update : ILinkContainerEvent.ILinkEventBuilder
		{
			public EventHandler<LinkEventArgs> CreateLinkEvent(object obj)
			{
				return ((LinkContainer)obj).LinkRequestUpdate;
			}
		}

		/// <summary>
		/// Routes the target's notices to the owner's LinkRequestDestroy.
		/// </summary>
		[Serializable]
		public struct Destroy : ILinkContainerEvent.ILinkEventBuilder
		{
			public EventHandler<LinkEventArgs> CreateLinkEvent(object obj)
			{
				return ((LinkContainer)obj).LinkRequestDestroy;
			}
		}

		/// <summary>
		/// No handler.
		/// </summary>
		[Serializable]
		public struct None : ILinkContainerEvent.ILinkEventBuilder
		{
			public EventHandler<LinkEventArgs> CreateLinkEvent(object obj)
			{
				return null;
			}
		}

		internal ObjectEventCore m_core;

		private LinkContainer m_owner;

		internal List<ILinkBase> m_links = new List<ILinkBase>();

		/// <summary>
		/// Read from an undo snapshot: its links stay unhooked until the snapshot is restored.
		/// </summary>
		[NonSerialized]
		internal bool m_bSnapshot;

		[NonSerialized]
		private LinkContainer m_ownerKept;

		public LinkContainer()
		{
			m_core = CreateEventCore();
			m_core.Container = this;
		}

		internal virtual ObjectEventCore CreateEventCore()
		{
			return new ObjectEventCore();
		}

		[XmlIgnore]
		public LinkContainer Owner
		{
			get { return m_owner; }
		}

		public void SetContainer(ILinkContainer container, bool bBackup)
		{
			m_owner = container as LinkContainer;
		}

		/// <summary>
		/// Passes "modified" up to the owning document.
		/// </summary>
		public void SetModified()
		{
			SetModifiedInternal();
		}

		internal virtual void SetModifiedInternal()
		{
			if (null != m_owner)
				m_owner.SetModifiedInternal();
		}

		/// <summary>
		/// Calls every subscriber with the given sender and notice.
		/// </summary>
		public void raise_OnUpdate(object sender, LinkEventArgs arg)
		{
			m_core.RaiseUpdate(sender, arg);
		}

		public virtual void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
		}

		public virtual void LinkRequestDestroy(object objNotifier, LinkEventArgs arg)
		{
		}

		protected virtual void OnDeserialization(object sender)
		{
		}

		void IDeserializationCallback.OnDeserialization(object sender)
		{
			if (!m_bSnapshot)
				Deserialized(sender);
		}

		/// <summary>
		/// Hooks the links up and runs the type's own step after a load or a restore.
		/// </summary>
		internal void Deserialized(object sender)
		{
			m_core.Container = this;
			foreach (ILinkBase link in m_links)
				link.Register();
			OnDeserialization(sender);
		}

		/// <summary>
		/// An undo snapshot holds the container's own state, not its owner.
		/// </summary>
		[OnSerializing]
		private void OnSerializingOwner(StreamingContext context)
		{
			if (context.Context is UndoRedoSerializeContext)
			{
				m_ownerKept = m_owner;
				m_owner = null;
			}
		}

		[OnSerialized]
		private void OnSerializedOwner(StreamingContext context)
		{
			if (context.Context is UndoRedoSerializeContext)
				m_owner = m_ownerKept;
			m_ownerKept = null;
		}

		[OnDeserializing]
		private void OnDeserializingSnapshot(StreamingContext context)
		{
			m_bSnapshot = context.Context is UndoRedoSerializeContext;
		}

		/// <summary>
		/// Unhooks every owned link and destroys the objects it owns as children.
		/// </summary>
		internal void DestroyLinks()
		{
			foreach (ILinkBase link in m_links.ToArray())
				link.OwnerDestroyed();
		}

		internal void SetOwner(LinkContainer owner)
		{
			m_owner = owner;
			OwnerChanged();
		}

		/// <summary>
		/// Called after the owner was set (a Variable looks up its names then).
		/// </summary>
		internal virtual void OwnerChanged()
		{
		}

		/// <summary>
		/// The objects this one owns, and theirs, hear that their document is a new one.
		/// </summary>
		internal void OwnedChanged()
		{
			foreach (ILinkBase link in m_links.ToArray())
			{
				LinkContainer child = link.Target;
				if (null != child && child.Owner == this)
				{
					child.OwnerChanged();
					child.OwnedChanged();
				}
			}
		}

		void ILinkContainer.SetModifiedAllLink()
		{
			SetModified();
			foreach (ILinkBase link in m_links)
				link.SetModifiedLink();
		}

		bool ILinkContainer.ClearChildInfoBeforeDeserialize
		{
			get { return false; }
		}

		void ILinkContainer.ClearLinkBeforeDeserialize()
		{
		}
	}
}
