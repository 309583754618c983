namespace IXRANEX.Managed
{
    /// <summary>
    /// Axis of a frame; Origin stands for the position.
    /// </summary>
    public enum Coordinate
    {
        X,
        Y,
        Z,
        Origin
    }
}
