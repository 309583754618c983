namespace IXRANEX.Managed.Utility
{
    /// <summary>
    /// Texts from the library's embedded resources.
    /// </summary>
    public static class Resource
    {
        /// <summary>
        /// Text for the id; an unknown id (or a null one) is returned as it is.
        /// </summary>
        public static string GetText(string strID)
        {
            if (strID == null)
            {
                return null;
            }
            string strText = IXRANEX.Managed.Properties.Resources.ResourceManager.GetString(strID);
            return strText ?? strID;
        }
    }
}
