using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Notice passed along links: a reason and, where one notice wraps another, the inner one.
	/// </summary>
	public class LinkEventArgs : EventArgs
	{
		public LinkEventArgs(NotifyReason reason)
		{
			Reason = reason;
		}

		/// <summary>
		/// The second argument is kept as the inner notice when it is one.
		/// </summary>
		public LinkEventArgs(NotifyReason reason, object obj)
			: this(reason)
		{
			InnerEventArgument = obj as LinkEventArgs;
		}

		public NotifyReason Reason { get; private set; }

		public LinkEventArgs InnerEventArgument { get; private set; }
	}
}
