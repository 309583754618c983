// Small stand-in for the outside toolkit-info reader.

using System.Collections.Generic;

namespace ToolkitStructure
{
    /// <summary>
    /// Contents of a toolkit-info file.
    /// </summary>
    public class ToolkitInfo
    {
        public List<Toolkit> ToolkitList { get; } = new List<Toolkit>();
    }
}
