namespace IXRANEX.Managed.Render
{
    /// <summary>
    /// An object shown as an icon that can ask to be drawn again.
    /// </summary>
    public interface IDrawIcon
    {
        /// <summary>
        /// Asks for the icon to be drawn again.
        /// </summary>
        void ReDraw();

        /// <summary>
        /// Asks for the icon to be drawn again after an undo or redo.
        /// </summary>
        void ReDrawForHistory();
    }
}
