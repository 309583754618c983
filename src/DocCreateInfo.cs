using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// What a new document is made from.
	/// </summary>
	public class DocCreateInfo
	{
	}
}
