// Stand-in for the licence server / licence client: no licence is ever granted.

namespace IXRANEX.Managed.License
{
    /// <summary>
    /// A licence as seen by the caller.
    /// </summary>
    public interface ILicense
    {
        /// <summary>
        /// True if the licence is held. Always false in this stand-in.
        /// </summary>
        bool IsLicensed { get; }

        /// <summary>
        /// Kind of licence.
        /// </summary>
        LicenseType LicenseType { get; }
    }
}
