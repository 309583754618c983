/*
 * Writes trace messages through System.Diagnostics.Trace, reaching its configured listeners.
 */
namespace IXRANEX.Managed.Utility
{
    /// <summary>
    /// Trace log.
    /// </summary>
    public static class Log
    {
        public static void Trace(string strMessage)
        {
            // Kept only when this library is built with TRACE defined.
            System.Diagnostics.Trace.WriteLine(strMessage);
        }
    }
}
