using System.Resources;

namespace IXRANEX.Managed.Properties
{
    /// <summary>
    /// Strings from the library's embedded resources (Properties/Resources.resx).
    /// </summary>
    public static class Resources
    {
        private static readonly ResourceManager g_resourceManager =
            new ResourceManager("IXRANEX.Managed.Properties.Resources", typeof(Resources).Assembly);

        internal static ResourceManager ResourceManager
        {
            get { return g_resourceManager; }
        }

        /// <summary>
        /// Type signature of a design variable.
        /// </summary>
        public static string SIG_DV
        {
            get { return g_resourceManager.GetString("SIG_DV"); }
        }

        /// <summary>
        /// Type signature of a material.
        /// </summary>
        public static string SIG_MATERIAL
        {
            get { return g_resourceManager.GetString("SIG_MATERIAL"); }
        }

        /// <summary>
        /// Type signature of a plastic material.
        /// </summary>
        public static string SIG_PLASIC
        {
            get { return g_resourceManager.GetString("SIG_PLASIC"); }
        }
    }
}
