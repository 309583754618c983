// Stand-in for the licence client: holds only its error-display flag.

namespace IXRANEX.Managed
{
    /// <summary>
    /// Licence client settings.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// True while the licence client may show its own error dialog.
        /// </summary>
        public static bool ShowOEMError { get; set; }
    }
}
