// Stand-in for the licence server / licence client: no licence is ever granted.

using System;

namespace IXRANEX.Managed.License
{
    /// <summary>
    /// Licence of a general kind (development or runtime). Never held in this stand-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
    public sealed class OpenLicenseAttribute : Attribute, ILicense
    {
        private readonly LicenseType m_type;

        public OpenLicenseAttribute(LicenseType type)
        {
            m_type = type;
        }

        public bool IsLicensed
        {
            get { return false; }
        }

        public LicenseType LicenseType
        {
            get { return m_type; }
        }
    }
}
