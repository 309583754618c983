using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Document notice with the navigator information of the child concerned.
	/// </summary>
	public class DocumentEventArgs : EventArgs
	{
		public DocumentEventArgs(string strInfo)
		{
			Info = strInfo;
		}

		public string Info { get; private set; }
	}
}
