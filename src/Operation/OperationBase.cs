using IXRANEX.Managed.History;

namespace IXRANEX.Managed.Operation
{
	/// <summary>
	/// An undoable operation: run as one history step named by Name.
	/// </summary>
	public abstract class OperationBase
	{
		public static SessionOverride GlobalOverride { get; set; }

		/// <summary>
		/// Runs the operation as one history step and returns when it has run.
		/// </summary>
		public static void StartSessionAndWait(OperationBase op)
		{
			HistoryManager.RunStep(op.Name, op.IsHistoryMerge ? op.GetType() : null, op.Execute);
		}

		public bool SkipClearTemporaryLinkContainer { get; set; }

		public abstract void Execute();

		public abstract string Name { get; }

		public virtual bool IsHistoryMerge
		{
			get { return false; }
		}
	}
}
