namespace IXRANEX.Managed.Render
{
    /// <summary>
    /// What the canvas needs to draw one icon.
    /// </summary>
    public class IconInfo
    {
        /// <summary>
        /// Icon kind (the entity's type name or full name).
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Placements of the icon.
        /// </summary>
        public IXRANEX.Managed.TMatrix[] Transforms { get; set; }

        /// <summary>
        /// Key of the drawn object, as "0x" + hex.
        /// </summary>
        public string Key { get; set; }
    }
}
