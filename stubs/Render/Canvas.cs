// Stand-in for the renderer's canvas: nothing is drawn, each icon is only recorded.

using System.Collections.Generic;

namespace IXRANEX.Managed.Render
{
    /// <summary>
    /// Records the icons that would have been drawn.
    /// </summary>
    public class Canvas
    {
        /// <summary>
        /// Icons passed to DrawIcon, in call order.
        /// </summary>
        public List<IconInfo> Icons { get; } = new List<IconInfo>();

        public void DrawIcon(IconInfo info)
        {
            Icons.Add(info);
        }
    }
}
