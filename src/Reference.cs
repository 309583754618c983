using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IXRANEX.Managed.Render;

namespace IXRANEX.Managed
{
	/// <summary>
	/// An object of another model seen through an instance. Object is the immediate target,
	/// Prototype the root original; the target's notices reach the reference's owner.
	/// </summary>
	[Serializable]
	public class Reference : ObjectBase, IReferencable, IVisible, IContainer
	{
		private readonly Link<ObjectBase, Update, Update, None> m_obj;

		private bool m_bReverseVisible;

		public Reference(ObjectBase obj)
		{
			m_obj = new Link<ObjectBase, Update, Update, None>(this, obj);
		}

		protected Reference(SerializationInfo info, StreamingContext context)
		{
			m_obj = new Link<ObjectBase, Update, Update, None>(this);
		}

		public ObjectBase Object
		{
			get { return m_obj.Object; }
		}

		public ObjectBase Prototype
		{
			get
			{
				Reference refer = Object as Reference;
				return null == refer ? Object : refer.Prototype;
			}
		}

		public Instance OwnerInstance
		{
			get { return Owner as Instance; }
		}

		public string FullName
		{
			get
			{
				INamed named = Prototype as INamed;
				return null == named ? null : named.FullName;
			}
		}

		/// <summary>
		/// The full name its document finds it by: the container of its instance, then the name
		/// the target is found by in that container.
		/// </summary>
		internal string PathName
		{
			get
			{
				Reference refer = Object as Reference;
				string strTarget = null == refer ? INamedImpl.NameSeperator + ((INamed)Object).Name : refer.PathName;
				return INamedImpl.GetFullName((INamed)OwnerInstance.Owner) + strTarget;
			}
		}

		/// <summary>
		/// What the referenced container holds under that name, seen through the reference beside
		/// this one in its instance: a full name passes through the containers of nested instances.
		/// </summary>
		public ObjectBase FindLocal(string strName)
		{
			IContainer container = Object as IContainer;
			ObjectBase ob = null == container ? null : container.FindLocal(strName);
			return null == ob || null == OwnerInstance ? null : OwnerInstance.Find(r => r.Object == ob);
		}

		/// <summary>
		/// While set, the reference shows the opposite of its target's visibility.
		/// </summary>
		public bool ReverseVisible
		{
			set { m_bReverseVisible = value; }
		}

		public Layer Layer
		{
			get { return IVisibleImpl.GetLayer(this); }
			set { IVisibleImpl.SetLayer(this, value); }
		}

		public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
			raise_OnUpdate(this, arg);
			base.LinkRequestUpdate(objNotifier, arg);
		}

		void IReferencable.Instantiate(Reference reference, Canvas canvas)
		{
			IReferencable target = Object as IReferencable;
			if (null != target && ((IReferencable)this).Visible)
				target.Instantiate(this, canvas);
		}

		void IReferencable.MakeReference(LinkedList<Reference> lstRef)
		{
			lstRef.AddLast(new Reference(this));
		}

		bool IReferencable.Referencable
		{
			get
			{
				IReferencable target = Object as IReferencable;
				return null != target && target.Referencable;
			}
		}

		bool IReferencable.Visible
		{
			get
			{
				IReferencable target = Object as IReferencable;
				bool bVisible = null != target && target.Visible;
				return m_bReverseVisible ? !bVisible : bVisible;
			}
		}
	}
}
