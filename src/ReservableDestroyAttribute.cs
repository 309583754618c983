using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Marks a field whose objects are kept in reserve when they are destroyed.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ReservableDestroyAttribute : Attribute
	{
	}
}
