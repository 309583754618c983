using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Holds one object of type T. Link adds the event wiring.
	/// </summary>
	[Serializable]
	public class Linker<T>
	{
		private T m_object;

		public Linker()
		{
		}

		public Linker(T obj)
		{
			m_object = obj;
		}

		public virtual T Object
		{
			get { return m_object; }
			set { m_object = value; }
		}
	}
}
