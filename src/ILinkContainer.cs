namespace IXRANEX.Managed
{
	/// <summary>
	/// An object that owns links.
	/// </summary>
	public interface ILinkContainer
	{
		void SetModifiedAllLink();
		bool ClearChildInfoBeforeDeserialize { get; }
		void ClearLinkBeforeDeserialize();
	}
}
