// Stand-in for the licence server / licence client: no licence is ever granted.

using System;

namespace IXRANEX.Managed.License
{
    /// <summary>
    /// Finds the licence a type asks for. The result is never null and never licensed.
    /// </summary>
    public static class LicenseManager
    {
        public static ILicense GetLicense(object ob)
        {
            return GetLicenseFromType(ob.GetType());
        }

        /// <summary>
        /// The CompanyLicenseAttribute or OpenLicenseAttribute on the type (inherited ones count);
        /// a type with neither gets an open runtime licence.
        /// </summary>
        public static ILicense GetLicenseFromType(Type type)
        {
            object[] arAttrs = type.GetCustomAttributes(typeof(CompanyLicenseAttribute), true);
            if (arAttrs.Length > 0)
            {
                return (ILicense)arAttrs[0];
            }
            arAttrs = type.GetCustomAttributes(typeof(OpenLicenseAttribute), true);
            if (arAttrs.Length > 0)
            {
                return (ILicense)arAttrs[0];
            }
            return new OpenLicenseAttribute(LicenseType.RUNTIME);
        }
    }
}
