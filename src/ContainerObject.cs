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
			ILinkBase found = m_links.Find(link => INamedImpl.HasName(link.Target, strName));
			return null == found ? null : (ObjectBase)found.Target;
		}

		public virtual string GetUnnamedObjectName(object obUnnamed)
		{
			return string.Empty;
		}
	}
}
