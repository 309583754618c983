// Small stand-in for the outside toolkit-info reader.

using System.Xml;

namespace ToolkitStructure
{
    /// <summary>
    /// Reads a toolkit-info file:
    /// &lt;ToolkitInfo&gt;&lt;Toolkit ID="TK_A"&gt;&lt;Feature ID="F1"/&gt;&lt;/Toolkit&gt;...&lt;/ToolkitInfo&gt;
    /// </summary>
    public static class ToolkitUtility
    {
        /// <summary>
        /// Throws if the file is missing or is not XML.
        /// </summary>
        public static ToolkitInfo Open(string strPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(strPath);

            ToolkitInfo info = new ToolkitInfo();
            foreach (XmlNode tkNode in doc.DocumentElement.SelectNodes("Toolkit"))
            {
                Toolkit tk = new Toolkit();
                tk.ID = GetID(tkNode);
                foreach (XmlNode ftNode in tkNode.SelectNodes("Feature"))
                {
                    Feature ft = new Feature();
                    ft.ID = GetID(ftNode);
                    tk.FeatureList.Add(ft);
                }
                info.ToolkitList.Add(tk);
            }
            return info;
        }

        private static string GetID(XmlNode node)
        {
            XmlAttribute attr = node.Attributes["ID"];
            return attr == null ? string.Empty : attr.Value;
        }
    }
}
