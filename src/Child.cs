using System;
using System.Runtime.Serialization;

namespace IXRANEX.Managed
{
	/// <summary>
	/// An owning link: the object's owner is the link's owner, so it shares the owner's document,
	/// its notices and its destruction reach the owner through TUpdate, and it is destroyed with
	/// the owner.
	/// </summary>
	[Serializable]
	public class Child<T, TUpdate> : Child<T, TUpdate, TUpdate>
	{
		public Child(ILinkContainer objParent)
			: base(objParent)
		{
		}

		public Child(ILinkContainer objParent, T obj)
			: base(objParent, obj)
		{
		}

		protected Child(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public static implicit operator T(Child<T, TUpdate> child)
		{
			return null == child ? default(T) : child.Object;
		}
	}

	/// <summary>
	/// An owning link whose object's destruction reaches the owner through TDestroy.
	/// </summary>
	[Serializable]
	public class Child<T, TUpdate, TDestroy> : Link<T, TUpdate, TDestroy, LinkContainer.None>
	{
		public Child(ILinkContainer objParent)
			: base(objParent)
		{
		}

		public Child(ILinkContainer objParent, T obj)
			: base(objParent, obj)
		{
		}

		protected Child(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Replacing the object by another records the owner's state before the change and marks
		/// its document modified, when the owner is an object in a document.
		/// </summary>
		public override T Object
		{
			get
			{
				return base.Object;
			}
			set
			{
				ObjectBase owner = Owner as ObjectBase;
				if (null != owner && null != m_obj && null != (object)value && m_obj.Container != (object)value)
					owner.SetModified(ModifiedResult.ModifiedType.CHANGE, owner.Document);
				base.Object = value;
			}
		}

		protected override void RegisterEvent(bool bBackup)
		{
			base.RegisterEvent(bBackup);
			if (null != m_obj)
				m_obj.Container.SetOwner(Owner);
		}

		protected override void UnregisterEvent(bool bBackup)
		{
			if (null != m_obj && m_obj.Container.Owner == Owner)
				m_obj.Container.SetOwner(null);
			base.UnregisterEvent(bBackup);
		}

		protected override void OwnerDestroyed()
		{
			LinkContainer target = null == m_obj ? null : m_obj.Container;
			base.OwnerDestroyed();
			ObjectBase ob = target as ObjectBase;
			if (null != ob)
				ob.DestroyObject();
			else if (null != target)
				target.DestroyLinks();
		}
	}
}
