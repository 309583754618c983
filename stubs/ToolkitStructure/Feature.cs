// Small stand-in for the outside toolkit-info reader.

namespace ToolkitStructure
{
    /// <summary>
    /// One feature of a toolkit.
    /// </summary>
    public class Feature
    {
        public string ID { get; set; }
    }
}
