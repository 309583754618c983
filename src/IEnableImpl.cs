namespace IXRANEX.Managed
{
	/// <summary>
	/// The enabled state of an object lives in the enable manager of its document (the active
	/// simulation configuration). With no document or no manager an object counts as enabled.
	/// </summary>
	public static class IEnableImpl
	{
		private static IEnableManager GetManager(IEnable ob)
		{
			ObjectBase obj = ob as ObjectBase;
			Document3D doc = null == obj ? null : obj.Document as Document3D;
			return null == doc ? null : doc.SimulationConfiguration;
		}

		public static bool GetEnabled(IEnable ob)
		{
			IEnableManager mgr = GetManager(ob);
			return null == mgr || mgr.IsEnabled((ObjectBase)ob);
		}

		public static void SetEnabled(IEnable ob, bool bEnabled)
		{
			IEnableManager mgr = GetManager(ob);
			if (null == mgr)
				return;
			ObjectBase obj = (ObjectBase)ob;
			obj.Document.Modified = true;
			mgr.SetEnable(obj, bEnabled);
		}
	}
}
