using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Object whose children are found by their local names.
	/// </summary>
	[Serializable]
	public abstract class ContainerObject<TEventCore> : Object<TEventCore>, IContainer
		where TEventCore : ObjectEventCore, new()
	{
		protected ContainerObject()
		{
		}

		/// <summary>
		/// The named object this one links to under that name.
		/// </summary>
		public virtual ObjectBase FindLocal(string strName)
		{
			foreach (ILinkBase link in m_links)
			{
				INamed named = link.Target as INamed;
				if (null != named && named.Name == strName)
					return (ObjectBase)named;
			}
			return null;
		}

		public virtual string GetUnnamedObjectName(object obUnnamed)
		{
			return string.Empty;
		}
	}
}
