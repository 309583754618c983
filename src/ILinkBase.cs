namespace IXRANEX.Managed
{
	/// <summary>
	/// What a link container needs of the links it owns.
	/// </summary>
	internal interface ILinkBase
	{
		LinkContainer Target { get; set; }
		void Register();
		void OwnerDestroyed();
		void SetModifiedLink();
	}
}
