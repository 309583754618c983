/*
 * Wraps sub-entities as attributes. AttributeMultiSubEntity holds an ordered list of them and
 * AttributeSubEntity holds one, each inside a Child link whose owner is the attribute itself. The
 * multi version exposes its list only through the SubEntities array, which the XML serializer
 * writes as a SubEntities element of SubEntity items. The getter copies the wrapped objects out,
 * and the setter rebuilds the whole list.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace IXRANEX.Managed
{
	/// <summary>
	/// AttributeMultiSubEntity<TSubEntity>
	/// </summary>
	[System.Serializable]
	public class AttributeMultiSubEntity<TSubEntity> : AttributeBase where TSubEntity : SubEntity, new()
	{
		/// <summary>
		/// Each entry pairs one sub-entity with this attribute as its link owner. Callers only ever
		/// see copies made through SubEntities.
		/// </summary>
		private List<Child<TSubEntity, LinkContainer.Update>> m_lstChildSubEntity;

		/// <summary>
		/// AttributeMultiSubEntity
		/// </summary>
		public AttributeMultiSubEntity()
		{
			m_lstChildSubEntity = new List<Child<TSubEntity, LinkContainer.Update>>();
		}

		/// <summary>
		/// SubEntities
		/// </summary>
		[XmlArray("SubEntities")]
		[XmlArrayItem("SubEntity")]
		public TSubEntity[] SubEntities
		{
			get
			{
				if (m_lstChildSubEntity == null)
				{
					throw new System.Exception("SubEntity list is null.");
				}

				// A new array is built on every read, so rearranging the returned array does not
				// change the attribute; assign the property to change membership.
				List<TSubEntity> lstResult = new List<TSubEntity>();

				foreach (Child<TSubEntity, LinkContainer.Update> childSubEntity in m_lstChildSubEntity)
				{
					lstResult.Add(childSubEntity.Object);
				}

				return lstResult.ToArray();
			}
			set
			{
				if (value == null)
				{
					throw new System.Exception("SubEntity list is null.");
				}

				// The old list is replaced, not merged, so assigning an array drops every earlier
				// link.
				m_lstChildSubEntity = new List<Child<TSubEntity, LinkContainer.Update>>();

				foreach (TSubEntity childSubEntity in value)
				{
					if (childSubEntity == null)
					{
						throw new System.Exception("SubEntity is null.");
					}

					// Each link is created with this attribute as owner before the sub-entity is
					// placed in it.
					Child<TSubEntity, LinkContainer.Update> item = new Child<TSubEntity, LinkContainer.Update>(this);
					item.Object = childSubEntity;
					m_lstChildSubEntity.Add(item);
				}
			}
		}
	}

	/// <summary>
	/// AttributeSubEntity<TSubEntity>.
	/// </summary>
	[System.Serializable]
	public class AttributeSubEntity<TSubEntity> : AttributeBase where TSubEntity : SubEntity, new()
	{
		/// <summary>
		/// SubEntity.
		/// </summary>
		protected Child<TSubEntity, LinkContainer.Update> m_childSubEntity = null;

		/// <summary>
		/// AttributeSubEntity
		/// </summary>
		public AttributeSubEntity()
		{
			m_childSubEntity = new Child<TSubEntity, LinkContainer.Update>(this);
		}

		/// <summary>
		/// AttributeSubEntity
		/// </summary>
		/// <param name="subentity">SubEntity.</param>        
		public AttributeSubEntity(TSubEntity subentity)
		{
			m_childSubEntity = new Child<TSubEntity, LinkContainer.Update>(this, subentity);
		}

		/// <summary>
		/// SubEntity.
		/// </summary>
		public TSubEntity SubEntityValue
		{
			get
			{
				// Reads and writes go through the existing Child link; the link itself is never
				// replaced.
				return m_childSubEntity.Object;
			}
			set
			{
				m_childSubEntity.Object = value;
			}
		}
	}
}
