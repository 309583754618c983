// Stand-in for the licence server / licence client: no licence is ever granted.

namespace IXRANEX.Managed.License
{
    /// <summary>
    /// Kind of licence a type asks for.
    /// </summary>
    public enum LicenseType
    {
        DEVELOPMENT,
        RUNTIME
    }
}
