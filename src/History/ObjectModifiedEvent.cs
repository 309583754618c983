using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace IXRANEX.Managed.History
{
	/// <summary>
	/// The state of an object before a change: its own fields (as a detached object of the same
	/// type) and the targets of the links it owns. Undo and redo swap it with the live state, then
	/// run the object's FixUp with the state it had before.
	/// </summary>
	internal class ObjectModifiedEvent : IHistoryEvent
	{
		private readonly LinkContainer m_target;

		private object m_image;

		private List<KeyValuePair<ILinkBase, LinkContainer>> m_lstLink;

		private ObjectModifiedEvent(LinkContainer target)
		{
			m_target = target;
			Capture(out m_image, out m_lstLink);
		}

		public LinkContainer Target
		{
			get { return m_target; }
		}

		public string Name
		{
			get { return GetType().Name; }
		}

		public IUpdateDocAddOn[] Addons
		{
			get { return null; }
		}

		/// <summary>
		/// Adds the state of lc and then of the objects it owns to the step, each once.
		/// </summary>
		public static void Record(LinkContainer lc, HistoryStep step)
		{
			if (null == lc || lc is Document || !step.Snapshots.Add(lc))
				return;
			step.Events.Add(new ObjectModifiedEvent(lc));
			foreach (ILinkBase link in lc.m_links.ToArray())
			{
				LinkContainer child = link.Target;
				if (null != child && child.Owner == lc)
					Record(child, step);
			}
		}

		public void Undo()
		{
			Swap();
		}

		public void Redo()
		{
			Swap();
		}

		private void Swap()
		{
			object image;
			List<KeyValuePair<ILinkBase, LinkContainer>> lstLink;
			Capture(out image, out lstLink);
			Apply();
			m_image = image;
			m_lstLink = lstLink;
			ObjectBase ob = m_target as ObjectBase;
			if (null != ob)
				ob.FixUp((ObjectBase)image);
		}

		/// <summary>
		/// The fields a snapshot holds: those below LinkContainer and ObjectBase (key, owner,
		/// links and events stay live), without transient fields and event handlers.
		/// </summary>
		private static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; null != t && typeof(ObjectBase) != t && typeof(LinkContainer) != t; t = t.BaseType)
			{
				foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (fi.IsNotSerialized || typeof(Delegate).IsAssignableFrom(fi.FieldType))
						continue;
					yield return fi;
				}
			}
		}

		private void Capture(out object image, out List<KeyValuePair<ILinkBase, LinkContainer>> lstLink)
		{
			image = FormatterServices.GetUninitializedObject(m_target.GetType());
			foreach (FieldInfo fi in Fields(m_target.GetType()))
				fi.SetValue(image, Copy(fi.GetValue(m_target)));
			lstLink = new List<KeyValuePair<ILinkBase, LinkContainer>>();
			foreach (ILinkBase link in m_target.m_links)
				lstLink.Add(new KeyValuePair<ILinkBase, LinkContainer>(link, link.Target));
		}

		/// <summary>
		/// Lists, dictionaries and arrays are copied, so that a change made in place later does
		/// not reach the snapshot.
		/// </summary>
		private static object Copy(object value)
		{
			if (null == value)
				return null;
			Array arr = value as Array;
			if (null != arr)
				return arr.Clone();
			Type type = value.GetType();
			if (type.IsGenericType && (typeof(List<>) == type.GetGenericTypeDefinition() || typeof(Dictionary<,>) == type.GetGenericTypeDefinition()))
				return Activator.CreateInstance(type, value);
			return value;
		}

		/// <summary>
		/// Puts the stored fields back, gives each stored link its stored target again (taking a
		/// released link back) and lets go of the links made since.
		/// </summary>
		private void Apply()
		{
			foreach (FieldInfo fi in Fields(m_target.GetType()))
				fi.SetValue(m_target, fi.GetValue(m_image));
			List<ILinkBase> lstLive = m_target.m_links;
			List<ILinkBase> lstKept = new List<ILinkBase>();
			foreach (KeyValuePair<ILinkBase, LinkContainer> pair in m_lstLink)
			{
				lstKept.Add(pair.Key);
				if (!lstLive.Contains(pair.Key))
					lstLive.Add(pair.Key);
				if (pair.Key.Target != pair.Value)
					pair.Key.Target = pair.Value;
			}
			foreach (ILinkBase link in lstLive.ToArray())
			{
				if (lstKept.Contains(link))
					continue;
				link.Target = null;
				lstLive.Remove(link);
			}
		}
	}
}
