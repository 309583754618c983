// Small stand-in for the outside toolkit-info reader.

using System.Collections.Generic;

namespace ToolkitStructure
{
    /// <summary>
    /// A toolkit and the features it holds.
    /// </summary>
    public class Toolkit
    {
        public string ID { get; set; }

        public List<Feature> FeatureList { get; } = new List<Feature>();
    }
}
