using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Holds the update and destroy events of one link container. Links subscribe to the core,
	/// so a link keeps the core of its target.
	/// </summary>
	[Serializable]
	public class ObjectEventCore
	{
		internal LinkContainer Container;

		[NonSerialized]
		internal EventHandler<LinkEventArgs> Update;

		[NonSerialized]
		internal EventHandler<LinkEventArgs> Destroy;

		public ObjectEventCore()
		{
		}

		protected ObjectEventCore(SerializationInfo info, StreamingContext context)
		{
		}

		public ObjectBase Object
		{
			get { return Container as ObjectBase; }
		}

		/// <summary>
		/// The objects that a destroy of this object reaches through its subscribers.
		/// </summary>
		public List<ObjectBase> GetInvocationDestroyTargetList()
		{
			List<ObjectBase> lst = new List<ObjectBase>();
			if (null != Destroy)
			{
				foreach (Delegate d in Destroy.GetInvocationList())
				{
					ObjectBase ob = d.Target as ObjectBase;
					if (null != ob && !lst.Contains(ob))
						lst.Add(ob);
				}
			}
			return lst;
		}

		/// <summary>
		/// Adds the containers that the links of this object's container lead to.
		/// </summary>
		public void GetChilds(HashSet<ILinkContainer> lstObjs)
		{
			foreach (ILinkBase link in Container.m_links)
			{
				LinkContainer target = link.Target;
				if (null != target)
					lstObjs.Add(target);
			}
		}

		/// <summary>
		/// The objects this object's container links to directly.
		/// </summary>
		public IEnumerable<IObject> GetFirstDesignEntities()
		{
			List<IObject> lst = new List<IObject>();
			foreach (ILinkBase link in Container.m_links)
			{
				IObject ob = link.Target as IObject;
				if (null != ob)
					lst.Add(ob);
			}
			return lst;
		}

		internal void RaiseUpdate(object sender, LinkEventArgs arg)
		{
			EventHandler<LinkEventArgs> h = Update;
			if (null != h)
				h(sender, arg);
		}

		internal void RaiseDestroy(object sender, LinkEventArgs arg)
		{
			EventHandler<LinkEventArgs> h = Destroy;
			if (null != h)
				h(sender, arg);
		}
	}
}
