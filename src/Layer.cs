using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A layer that objects are drawn on.
	/// </summary>
	[Serializable]
	public class Layer
	{
		public Layer(string strName)
		{
			Name = strName;
		}

		public string Name { get; private set; }
	}
}
