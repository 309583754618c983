using System;
using System.Collections.Generic;

namespace IXRANEX.Managed.History
{
	/// <summary>
	/// Events undone and redone together, under one name.
	/// </summary>
	internal class HistoryStep
	{
		public HistoryStep(string strName, Type mergeKind)
		{
			Name = strName;
			MergeKind = mergeKind;
			Events = new List<IHistoryEvent>();
			Snapshots = new HashSet<LinkContainer>();
		}

		public string Name { get; set; }

		/// <summary>
		/// The kind of operation whose next run joins this step; null when none does.
		/// </summary>
		public Type MergeKind { get; private set; }

		public List<IHistoryEvent> Events { get; private set; }

		/// <summary>
		/// The objects whose state this step already holds.
		/// </summary>
		public HashSet<LinkContainer> Snapshots { get; private set; }

		/// <summary>
		/// Undoes the events last to first. If one fails, the events already undone are redone
		/// and the failure is passed on, so the document keeps its state.
		/// </summary>
		public void Undo()
		{
			for (int i = Events.Count - 1; i >= 0; i--)
			{
				try
				{
					Events[i].Undo();
				}
				catch (Exception)
				{
					for (int j = i; j < Events.Count; j++)
						RollBack(Events[j], true);
					throw;
				}
			}
		}

		/// <summary>
		/// Redoes the events first to last, with the same roll back as Undo.
		/// </summary>
		public void Redo()
		{
			for (int i = 0; i < Events.Count; i++)
			{
				try
				{
					Events[i].Redo();
				}
				catch (Exception)
				{
					for (int j = i; j >= 0; j--)
						RollBack(Events[j], false);
					throw;
				}
			}
		}

		private static void RollBack(IHistoryEvent ev, bool bRedo)
		{
			// The first failure is the one reported; the roll back only restores the state.
			try
			{
				if (bRedo)
					ev.Redo();
				else
					ev.Undo();
			}
			catch (Exception)
			{
			}
		}
	}
}
