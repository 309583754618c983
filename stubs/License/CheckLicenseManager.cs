// Stand-in for the licence client: only tells where the toolkit-info file is.

namespace IXRANEX.Managed.License
{
    /// <summary>
    /// Location of the toolkit-info file.
    /// </summary>
    public static class CheckLicenseManager
    {
        private static string g_strToolkitInfoPath;

        /// <summary>
        /// Path of the toolkit-info file. Defaults to "ToolkitInfo.xml" next to this library;
        /// a caller may set another path (null restores the default).
        /// </summary>
        public static string ToolkitInfoPath
        {
            get
            {
                if (g_strToolkitInfoPath != null)
                {
                    return g_strToolkitInfoPath;
                }
                string strDir = System.IO.Path.GetDirectoryName(typeof(CheckLicenseManager).Assembly.Location);
                return System.IO.Path.Combine(strDir ?? string.Empty, "ToolkitInfo.xml");
            }
            set { g_strToolkitInfoPath = value; }
        }

        public static string GetToolkitInfoPath()
        {
            return ToolkitInfoPath;
        }
    }
}
