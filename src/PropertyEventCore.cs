using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Event core of a property set.
	/// </summary>
	[Serializable]
	public class PropertyEventCore : ObjectEventCore
	{
	}
}
