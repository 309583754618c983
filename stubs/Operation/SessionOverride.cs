// Stand-in for the native kernel's session settings behind the proxy names: nothing here runs a
// kernel, so the names are taken and not kept.

namespace IXRANEX.Managed.Operation
{
	/// <summary>
	/// Session settings a document installs while it loads: the proxy names of the kernel
	/// objects and whether the kernel session is used.
	/// </summary>
	public class SessionOverride
	{
		public void set_Proxy(string strProxy1, string strProxy2)
		{
		}

		public bool UseKernelSession { get; set; }
	}
}
