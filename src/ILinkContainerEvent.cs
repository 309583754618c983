using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Link events.
	/// </summary>
	public interface ILinkContainerEvent
	{
		/// <summary>
		/// Builds the handler a link subscribes for one of its three slots.
		/// </summary>
		public interface ILinkEventBuilder
		{
			EventHandler<LinkEventArgs> CreateLinkEvent(object obj);
		}
	}
}
