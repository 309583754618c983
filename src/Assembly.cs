using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// The references of a model, made to be placed as an instance.
	/// </summary>
	[Serializable]
	public class Assembly
	{
		public Assembly(Document doc)
		{
			OriginalDocument = doc;
		}

		public Document OriginalDocument { get; private set; }
	}
}
