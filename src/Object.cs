using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Object with an event core of type TEventCore.
	/// </summary>
	[Serializable]
	public abstract class Object<TEventCore> : ObjectBase
		where TEventCore : ObjectEventCore, new()
	{
		protected Object()
		{
		}

		/// <summary>
		/// The proxy names are the kernel's; the managed model needs nothing from them.
		/// </summary>
		protected Object(string strProxyName, string strBuildInfo)
		{
		}

		internal override ObjectEventCore CreateEventCore()
		{
			return new TEventCore();
		}

		public TEventCore EventCore
		{
			get { return (TEventCore)m_core; }
		}
	}
}
