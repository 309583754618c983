using IXRANEX.Managed.History;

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

		/// <summary>
		/// Records the switch, marks the document modified and tells the manager.
		/// </summary>
		public static void SetEnabled(IEnable ob, bool bEnabled)
		{
			IEnableManager mgr = GetManager(ob);
			if (null == mgr)
				return;
			ObjectBase obj = (ObjectBase)ob;
			HistoryManager manager = HistoryManager.GetRecorder(obj.Document);
			if (null != manager)
				manager.AddEvent(new EnableModifiedEvent(mgr, obj, bEnabled));
			obj.Document.Modified = true;
			mgr.SetEnable(obj, bEnabled);
		}

		/// <summary>
		/// An enable switch: undo and redo switch the object back and again through the manager.
		/// </summary>
		private class EnableModifiedEvent : IHistoryEvent
		{
			private readonly IEnableManager m_mgr;

			private readonly ObjectBase m_ob;

			private readonly bool m_bEnabled;

			public EnableModifiedEvent(IEnableManager mgr, ObjectBase ob, bool bEnabled)
			{
				m_mgr = mgr;
				m_ob = ob;
				m_bEnabled = bEnabled;
			}

			public string Name
			{
				get { return GetType().Name; }
			}

			public IUpdateDocAddOn[] Addons
			{
				get { return null; }
			}

			public void Undo()
			{
				m_mgr.SetEnable(m_ob, !m_bEnabled);
			}

			public void Redo()
			{
				m_mgr.SetEnable(m_ob, m_bEnabled);
			}
		}
	}
}
