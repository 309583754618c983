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

		/// <summary>
		/// Reads through a link while bReading marks the read as running: a read that comes back
		/// to itself follows a loop, and throws the circular-reference error instead.
		/// </summary>
		internal static T ReadOnce<T>(ref bool bReading, Func<T> read)
		{
			if (bReading)
				throw new DFException(Utility.Resource.GetText("ID_INFORM_CircularReferenceSimpleMSG"));
			bReading = true;
			try
			{
				return read();
			}
			finally
			{
				bReading = false;
			}
		}
	}
}
