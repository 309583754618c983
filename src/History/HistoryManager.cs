using System;
using System.Collections.Generic;

namespace IXRANEX.Managed.History
{
	/// <summary>
	/// The undo history of a document: recorded events in steps that undo and redo together.
	/// Inside a running step (an operation) every event joins that step; outside one, each
	/// recorded change is a step of its own.
	/// </summary>
	public class HistoryManager
	{
		/// <summary>
		/// The running step: its name, its merge kind and the step opened in each document.
		/// </summary>
		private class Session
		{
			public string Name;

			public Type MergeKind;

			public readonly Dictionary<HistoryManager, HistoryStep> Steps = new Dictionary<HistoryManager, HistoryStep>();
		}

		[ThreadStatic]
		private static Session g_session;

		private readonly Document m_doc;

		private readonly List<HistoryStep> m_lstUndo = new List<HistoryStep>();

		private readonly List<HistoryStep> m_lstRedo = new List<HistoryStep>();

		private readonly Dictionary<Type, IUpdateDocAddOn> m_dicAddon = new Dictionary<Type, IUpdateDocAddOn>();

		/// <summary>
		/// The step closed last, while nothing came after it; only it takes a merging operation in.
		/// </summary>
		private HistoryStep m_stepLast;

		/// <summary>
		/// True while undoing or redoing: the changes made then are not recorded.
		/// </summary>
		private bool m_bBusy;

		public HistoryManager(Document doc)
		{
			m_doc = doc;
		}

		/// <summary>
		/// The shared addon of that type, made on first request.
		/// </summary>
		public object GetAddon(Type type)
		{
			IUpdateDocAddOn addon;
			if (!m_dicAddon.TryGetValue(type, out addon))
			{
				addon = Activator.CreateInstance(type) as IUpdateDocAddOn;
				if (null == addon)
					return null;
				m_dicAddon.Add(type, addon);
			}
			return addon;
		}

		public bool CanUndo
		{
			get { return 0 < m_lstUndo.Count; }
		}

		public bool CanRedo
		{
			get { return 0 < m_lstRedo.Count; }
		}

		/// <summary>
		/// Names of the steps that can be undone, the next one first.
		/// </summary>
		public IList<string> UndoNames
		{
			get { return Names(m_lstUndo); }
		}

		/// <summary>
		/// Names of the steps that can be redone, the next one first.
		/// </summary>
		public IList<string> RedoNames
		{
			get { return Names(m_lstRedo); }
		}

		private static IList<string> Names(List<HistoryStep> lst)
		{
			List<string> lstName = new List<string>();
			for (int i = lst.Count - 1; i >= 0; i--)
				lstName.Add(lst[i].Name);
			return lstName.AsReadOnly();
		}

		/// <summary>
		/// Undoes the last step. When it fails (a restored object's FixUp throws), the step is
		/// rolled back, stays undoable and the exception is passed on.
		/// </summary>
		public void Undo()
		{
			if (!CanUndo)
				return;
			HistoryStep step = m_lstUndo[m_lstUndo.Count - 1];
			Run(step, true);
			m_lstUndo.RemoveAt(m_lstUndo.Count - 1);
			m_lstRedo.Add(step);
		}

		/// <summary>
		/// Redoes the step undone last.
		/// </summary>
		public void Redo()
		{
			if (!CanRedo)
				return;
			HistoryStep step = m_lstRedo[m_lstRedo.Count - 1];
			Run(step, false);
			m_lstRedo.RemoveAt(m_lstRedo.Count - 1);
			m_lstUndo.Add(step);
		}

		private void Run(HistoryStep step, bool bUndo)
		{
			m_stepLast = null;
			RunUnrecorded(bUndo ? (Action)step.Undo : step.Redo);
			List<IUpdateDocAddOn> lstAddon = new List<IUpdateDocAddOn>();
			foreach (IHistoryEvent ev in step.Events)
			{
				if (null == ev.Addons)
					continue;
				foreach (IUpdateDocAddOn addon in ev.Addons)
				{
					if (null != addon && !lstAddon.Contains(addon))
						lstAddon.Add(addon);
				}
			}
			foreach (IUpdateDocAddOn addon in lstAddon)
				addon.AfterUndoRedo(m_doc);
			m_doc.Modified = true;
		}

		/// <summary>
		/// Runs an action whose changes are not recorded, as undo and redo run.
		/// </summary>
		internal void RunUnrecorded(Action action)
		{
			bool bBusy = m_bBusy;
			m_bBusy = true;
			try
			{
				action();
			}
			finally
			{
				m_bBusy = bBusy;
			}
		}

		/// <summary>
		/// The history of doc, or null when doc keeps none or is undoing or redoing.
		/// </summary>
		internal static HistoryManager GetRecorder(Document doc)
		{
			IHistorySupport support = doc as IHistorySupport;
			if (null == support)
				return null;
			HistoryManager manager = support.HistoryManager;
			if (null == manager || manager.m_bBusy)
				return null;
			return manager;
		}

		/// <summary>
		/// Adds an event to the running step, or as a step of its own.
		/// </summary>
		internal void AddEvent(IHistoryEvent ev)
		{
			if (m_bBusy)
				return;
			HistoryStep step = OpenStep(ev.Name);
			step.Events.Add(ev);
			if (null == g_session)
				CloseStep(step);
		}

		/// <summary>
		/// Records the state of ob before a change, and of the objects it owns; once per step.
		/// </summary>
		internal static void RecordModified(ObjectBase ob, Document doc)
		{
			HistoryManager manager = GetRecorder(doc);
			if (null == manager)
				return;
			manager.RecordState(ob);
		}

		/// <summary>
		/// Records the state of a container and of the objects it owns; once per step.
		/// </summary>
		internal void RecordState(LinkContainer lc)
		{
			if (m_bBusy)
				return;
			HistoryStep step = OpenStep(null);
			ObjectModifiedEvent.Record(lc, m_doc, step);
			if (null == g_session)
				CloseStep(step);
		}

		private HistoryStep OpenStep(string strName)
		{
			if (null == g_session)
				return new HistoryStep(strName, null);
			HistoryStep step;
			if (!g_session.Steps.TryGetValue(this, out step))
			{
				step = new HistoryStep(g_session.Name, g_session.MergeKind);
				g_session.Steps.Add(this, step);
			}
			return step;
		}

		/// <summary>
		/// Puts a finished step on the undo list: an empty one is dropped, and a merging one
		/// joins the step closed just before it when that is of the same kind.
		/// </summary>
		private void CloseStep(HistoryStep step)
		{
			if (0 == step.Events.Count)
				return;
			if (null == step.Name)
				step.Name = step.Events[0].Name;
			m_lstRedo.Clear();
			HistoryStep last = m_stepLast;
			if (null != step.MergeKind && null != last && last.MergeKind == step.MergeKind && 0 < m_lstUndo.Count && m_lstUndo[m_lstUndo.Count - 1] == last)
			{
				foreach (IHistoryEvent ev in step.Events)
				{
					ObjectModifiedEvent snap = ev as ObjectModifiedEvent;
					if (null != snap && !last.Snapshots.Add(snap.Target))
						continue;
					last.Events.Add(ev);
				}
				return;
			}
			m_lstUndo.Add(step);
			m_stepLast = step;
		}

		/// <summary>
		/// Runs an action as one history step named strName. A step running already takes the
		/// action in. With a merge kind, the step joins the previous step of the same kind.
		/// </summary>
		internal static void RunStep(string strName, Type mergeKind, Action action)
		{
			if (null != g_session)
			{
				action();
				return;
			}
			Session session = new Session();
			session.Name = strName;
			session.MergeKind = mergeKind;
			g_session = session;
			try
			{
				action();
			}
			finally
			{
				g_session = null;
				foreach (KeyValuePair<HistoryManager, HistoryStep> pair in session.Steps)
					pair.Key.CloseStep(pair.Value);
			}
		}
	}
}
