using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Error of the model.
	/// </summary>
	[Serializable]
	public class DFException : Exception
	{
		public DFException(string strMessage)
			: base(strMessage)
		{
		}
	}
}
