using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Root of a name space: finds an object by its full name, a path of local names that starts
	/// with the name separator.
	/// </summary>
	[Serializable]
	public abstract class Container : LinkContainer
	{
		public ObjectBase Find(string strName)
		{
			if (string.IsNullOrEmpty(strName))
				return null;
			string[] names = strName.TrimStart(INamedImpl.NameSeperator).Split(INamedImpl.NameSeperator);
			ObjectBase ob = FindChild(names[0]);
			for (int i = 1; i < names.Length && null != ob; i++)
			{
				IContainer container = ob as IContainer;
				ob = null == container ? null : container.FindLocal(names[i]);
			}
			return ob;
		}

		/// <summary>
		/// The direct child of that local name.
		/// </summary>
		protected abstract ObjectBase FindChild(string strName);
	}
}
