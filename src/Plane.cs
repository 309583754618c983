namespace IXRANEX.Managed
{
    /// <summary>
    /// Coordinate plane, named by the two axes that span it.
    /// </summary>
    public enum Plane
    {
        XY,
        YZ,
        ZX
    }
}
