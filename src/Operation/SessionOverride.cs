namespace IXRANEX.Managed.Operation
{
	/// <summary>
	/// Session settings a document installs while it loads: the proxy names of the kernel
	/// objects and whether the kernel session is used.
	/// </summary>
	public class SessionOverride
	{
		private string m_strProxy1;

		private string m_strProxy2;

		public void set_Proxy(string strProxy1, string strProxy2)
		{
			m_strProxy1 = strProxy1;
			m_strProxy2 = strProxy2;
		}

		public bool UseKernelSession { get; set; }
	}
}
