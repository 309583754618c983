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
            object[] attrs = type.GetCustomAttributes(typeof(CompanyLicenseAttribute), true);
            if (attrs.Length > 0)
            {
                return (ILicense)attrs[0];
            }
            attrs = type.GetCustomAttributes(typeof(OpenLicenseAttribute), true);
            if (attrs.Length > 0)
            {
                return (ILicense)attrs[0];
            }
            return new OpenLicenseAttribute(LicenseType.RUNTIME);
        }
    }
}
