/*
 * Holds named objects as owned child links, lists them in the order they were added and finds them
 * by local name. When a child's destroy notice reaches LinkRequestUpdate, its link is dropped and
 * released.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace IXRANEX.Managed.Collections
{
	/// <summary>
	/// Named objects owned as children and found by local name.
	/// </summary>
	[Serializable]
	public class NamedObjectDictionary<T> : LinkContainer, IEnumerable<T>
	{
		private readonly List<Child<T, Update>> m_lstChild = new List<Child<T, Update>>();

		public NamedObjectDictionary()
		{
		}

		public void Add(T ob)
		{
			m_lstChild.Add(new Child<T, Update>(this, ob));
		}

		public ObjectBase FindLocal(string strName)
		{
			// Scans in the order of adding, so with duplicate names the first one added wins; no
			// match gives null.
			return (ObjectBase)(object)System.Linq.Enumerable.FirstOrDefault(this, ob => INamedImpl.HasName(ob, strName));
		}

		/// <summary>
		/// A child that is destroyed leaves the dictionary.
		/// </summary>
		public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
			if (arg is DestroyEventArgs)
			{
				Child<T, Update> child = m_lstChild.Find(c => (object)c.Object == objNotifier);
				if (null != child)
				{
					m_lstChild.Remove(child);
					child.Release();
				}
			}
			base.LinkRequestUpdate(objNotifier, arg);
		}

		public IEnumerator<T> GetEnumerator()
		{
			foreach (Child<T, Update> child in m_lstChild)
				yield return child.Object;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
