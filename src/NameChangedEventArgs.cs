namespace IXRANEX.Managed
{
	/// <summary>
	/// Notice of a rename, carrying the old name.
	/// </summary>
	public class NameChangedEventArgs : LinkEventArgs
	{
		public NameChangedEventArgs(string strOldName)
			: base(NotifyReason.NameChanged)
		{
			OldName = strOldName;
		}

		public string OldName { get; private set; }
	}
}
