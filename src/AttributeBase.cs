using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Base of the attributes an object carries.
	/// </summary>
	[Serializable]
	public class AttributeBase : LinkContainer
	{
	}
}
