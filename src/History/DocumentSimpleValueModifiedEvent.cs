/*
 * Records an undoable change of one member of an object. The event keeps the value the member does
 * not hold now. Each undo or redo swaps that value with the member's current value through
 * reflection, then runs the AfterUndo or AfterRedo hook and the optional callback. The static
 * DocumentSimpleValueModified adds an event only when the document's history is recording, and the
 * value it is given is what the first undo writes back.
 */
using System;
using System.Reflection;

namespace IXRANEX.Managed.History
{
	/// <summary>
	/// Records the old value of a named member of an object, which undo and redo swap back.
	/// The member is a field or a property, public or not, of the object's type or a base type.
	/// </summary>
	public class DocumentSimpleValueModifiedEvent<T> : IHistoryEvent
	{
		public delegate void PostExecuteCallback(object objParam);

		protected Document m_doc;

		protected object m_obj;

		protected object m_objParam;

		private readonly string m_strPropertyName;

		/// <summary>
		/// The value the member does not hold now: the old one before an undo, the new one after.
		/// </summary>
		private object m_value;

		private readonly PostExecuteCallback m_delPostExecute;

		private IUpdateDocAddOn[] m_addons;

		public DocumentSimpleValueModifiedEvent(Document doc, object obj, string strPropertyName, object objTarget, object objParam, PostExecuteCallback delPostExecute)
		{
			m_doc = doc;
			m_obj = obj;
			m_strPropertyName = strPropertyName;
			m_value = objTarget;
			m_objParam = objParam;
			m_delPostExecute = delPostExecute;
		}

		protected virtual void AfterUndo(HistoryEventArgs args)
		{
		}

		protected virtual void AfterRedo(HistoryEventArgs args)
		{
		}

		string IHistoryEvent.Name
		{
			get
			{
				string strName = GetType().Name;
				// Generic type names end in a backtick and arity, so
				// "DocumentSimpleValueModifiedEvent`1" becomes "DocumentSimpleValueModifiedEvent".
				int i = strName.IndexOf('`');
				return i < 0 ? strName : strName.Substring(0, i);
			}
		}

		IUpdateDocAddOn[] IHistoryEvent.Addons
		{
			get { return m_addons; }
		}

		void IHistoryEvent.Undo()
		{
			// Swapping first lets the hook and the callback see the restored value.
			Swap();
			AfterUndo(new HistoryEventArgs(m_doc, true));
			if (null != m_delPostExecute)
				m_delPostExecute(m_objParam);
		}

		void IHistoryEvent.Redo()
		{
			Swap();
			AfterRedo(new HistoryEventArgs(m_doc, false));
			if (null != m_delPostExecute)
				m_delPostExecute(m_objParam);
		}

		private void Swap()
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			// DeclaredOnly finds only members declared on t itself, so the loop climbs to base
			// types to reach a base class's private member. On each type a field is tried before a
			// property of that name.
			for (Type t = m_obj.GetType(); null != t; t = t.BaseType)
			{
				FieldInfo fi = t.GetField(m_strPropertyName, flags);
				if (null != fi)
				{
					object current = fi.GetValue(m_obj);
					// Undo and redo are the same swap. With the member at 5 and m_value at 3, undo
					// writes 3 and keeps 5, and redo writes 5 and keeps 3.
					fi.SetValue(m_obj, m_value);
					m_value = current;
					return;
				}
				PropertyInfo pi = t.GetProperty(m_strPropertyName, flags);
				if (null != pi)
				{
					object current = pi.GetValue(m_obj, null);
					pi.SetValue(m_obj, m_value, null);
					m_value = current;
					return;
				}
			}
			// No type in the chain declares a field or property of that name.
			throw new MissingMemberException(m_obj.GetType().FullName, m_strPropertyName);
		}

		public static void DocumentSimpleValueModified(Document doc, object obj, string strPropertyName, T value)
		{
			DocumentSimpleValueModified(doc, obj, strPropertyName, value, null, null, null);
		}

		public static void DocumentSimpleValueModified(Document doc, object obj, string strPropertyName, T value, IUpdateDocAddOn[] addons, object objParam, PostExecuteCallback delPostExecute)
		{
			HistoryManager manager = HistoryManager.GetRecorder(doc);
			// Without a recording history, the change is not recorded and nothing is added.
			if (null == manager)
				return;
			DocumentSimpleValueModifiedEvent<T> ev = new DocumentSimpleValueModifiedEvent<T>(doc, obj, strPropertyName, value, objParam, delPostExecute);
			ev.m_addons = addons;
			manager.AddEvent(ev);
		}
	}
}
