namespace IXRANEX.Managed
{
	/// <summary>
	/// Notice that an object is destroyed; its reason is the deletion reason.
	/// </summary>
	public class DestroyEventArgs : LinkEventArgs
	{
		public DestroyEventArgs(DestroyType type)
			: base(NotifyReason.Deleted)
		{
			Type = type;
		}

		public DestroyType Type { get; private set; }
	}
}
