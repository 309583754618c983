using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Base of property sets: a container of named objects carried by an entity, embedded in it
	/// or shared from a property file.
	/// </summary>
	[Serializable]
	public abstract class Property : ContainerObject<PropertyEventCore>, IProperty
	{
		/// <summary>
		/// Event cores of this library are all current.
		/// </summary>
		public bool IsOldEventCore()
		{
			return !(m_core is PropertyEventCore);
		}

		/// <summary>
		/// A new event core for this property, taking over the subscribers.
		/// </summary>
		public PropertyEventCore ReplaceEventCore()
		{
			PropertyEventCore core = new PropertyEventCore();
			core.Container = this;
			core.Update = m_core.Update;
			core.Destroy = m_core.Destroy;
			m_core = core;
			return core;
		}

		EventHandler<LinkEventArgs> IProperty.EntityRequestPropertyDestroy
		{
			get { return ((IProperty)this).DestroyIfChild; }
		}

		EventHandler<AddToDocEventArgs> IProperty.PropertyAddedToDocEventHandler
		{
			get { return LinkAddedToDocument; }
		}

		EventHandler<RemoveFromDocEventArgs> IProperty.PropertyRemovedFromDocEventHandler
		{
			get { return RemovedFromDocument; }
		}

		/// <summary>
		/// The document is found through the owner, so leaving it needs no work of its own.
		/// </summary>
		private void RemovedFromDocument(object objNotifier, RemoveFromDocEventArgs arg)
		{
		}

		/// <summary>
		/// An embedded property is destroyed with the entity that holds it.
		/// </summary>
		void IProperty.DestroyIfChild(object ob, LinkEventArgs arg)
		{
			if (Owner == ob)
				DestroyObject();
		}
	}
}
