using System;

namespace IXRANEX.Managed.Utility
{
    /// <summary>
    /// Path helpers.
    /// </summary>
    public static class Path
    {
        /// <summary>
        /// A rooted path is only normalised; a relative one is taken from strBaseDir.
        /// </summary>
        public static string GetAbsolutePath(string strPath, string strBaseDir)
        {
            if (System.IO.Path.IsPathRooted(strPath))
            {
                return System.IO.Path.GetFullPath(strPath);
            }
            return System.IO.Path.GetFullPath(System.IO.Path.Combine(strBaseDir, strPath));
        }

        /// <summary>
        /// The path of strPath seen from the folder strBaseDir.
        /// </summary>
        public static string GetRelativePath(string strPath, string strBaseDir)
        {
            Uri uriBase = new Uri(System.IO.Path.GetFullPath(strBaseDir) + System.IO.Path.DirectorySeparatorChar);
            string strRelative = Uri.UnescapeDataString(uriBase.MakeRelativeUri(new Uri(System.IO.Path.GetFullPath(strPath))).ToString());
            return strRelative.Replace('/', System.IO.Path.DirectorySeparatorChar);
        }
    }
}
