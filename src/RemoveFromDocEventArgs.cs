using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Raised when an object is taken out of a document.
	/// </summary>
	public class RemoveFromDocEventArgs : EventArgs
	{
		public RemoveFromDocEventArgs(Document doc)
		{
			Document = doc;
		}

		public Document Document { get; private set; }
	}
}
