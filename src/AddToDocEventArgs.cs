using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Raised when an object is added to a document.
	/// </summary>
	public class AddToDocEventArgs : EventArgs
	{
		public AddToDocEventArgs(Document doc)
		{
			Document = doc;
		}

		public Document Document { get; private set; }
	}
}
