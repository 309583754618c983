namespace IXRANEX.Managed
{
	/// <summary>
	/// Keeps which objects are switched off.
	/// </summary>
	public interface IEnableManager
	{
		bool IsEnabled(ObjectBase ob);
		void SetEnable(ObjectBase ob, bool bEnable);
	}
}
