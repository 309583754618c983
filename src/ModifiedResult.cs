namespace IXRANEX.Managed
{
	/// <summary>
	/// Result of a modification.
	/// </summary>
	public class ModifiedResult
	{
		/// <summary>
		/// What a modification changed.
		/// </summary>
		public enum ModifiedType
		{
			CHANGE,
			TOPOLOGY,
		}
	}
}
