using System;
using System.Collections;
using System.Collections.Generic;

namespace IXRANEX.Managed.Collections
{
	/// <summary>
	/// A list of owned children (TChild links of the owner, kept in TList) whose count stays
	/// within an upper bound; the lower bound is given but not kept.
	/// </summary>
	[Serializable]
	public class LinkListCollectionWithFixedAddition<T, TChild, TList> : IEnumerable<T>
	{
		private readonly ILinkContainer m_owner;

		private readonly IList<TChild> m_list;

		private readonly int m_nMax;

		public LinkListCollectionWithFixedAddition(ILinkContainer owner, int nMin, int nMax)
			: this(owner, Activator.CreateInstance<TList>(), nMin, nMax)
		{
		}

		public LinkListCollectionWithFixedAddition(ILinkContainer owner, TList list, int nMin, int nMax)
		{
			m_owner = owner;
			m_list = (IList<TChild>)list;
			m_nMax = nMax;
		}

		public int Count
		{
			get { return m_list.Count; }
		}

		public T this[int i]
		{
			get { return Link(i).Object; }
			set { Link(i).Object = value; }
		}

		private Linker<T> Link(int i)
		{
			return (Linker<T>)(object)m_list[i];
		}

		/// <summary>
		/// Throws when the upper bound is reached.
		/// </summary>
		public void Add(T item)
		{
			if (m_list.Count >= m_nMax)
				throw new InvalidOperationException("At most " + m_nMax + " items.");
			m_list.Add((TChild)Activator.CreateInstance(typeof(TChild), m_owner, item));
		}

		/// <summary>
		/// Lets go of the items without destroying them, so they can be added again.
		/// </summary>
		public void Clear()
		{
			LinkContainer owner = m_owner as LinkContainer;
			foreach (TChild child in m_list)
			{
				((Linker<T>)(object)child).Object = default(T);
				if (null != owner)
					owner.m_links.Remove((ILinkBase)child);
			}
			m_list.Clear();
		}

		public IEnumerator<T> GetEnumerator()
		{
			for (int i = 0; i < m_list.Count; i++)
				yield return this[i];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
