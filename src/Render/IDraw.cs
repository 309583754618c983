namespace IXRANEX.Managed.Render
{
    /// <summary>
    /// An object that draws itself on a canvas.
    /// </summary>
    public interface IDraw
    {
        void Draw(Canvas canvas);
    }
}
