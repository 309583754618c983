// Stand-in for the licence server / licence client: every request is refused.

using System;
using System.Collections.Generic;

namespace IXRANEX.Managed.License
{
    /// <summary>
    /// Licence for one named feature. Setting Use asks the server for the feature; the
    /// stand-in server always refuses, so Use reads false afterwards.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
    public sealed class CompanyLicenseAttribute : Attribute, ILicense
    {
        /// <summary>
        /// One entry per "Use = true" request: the value of Application.ShowOEMError at that moment.
        /// </summary>
        public static readonly List<bool> Requests = new List<bool>();

        private readonly string m_strName;

        public CompanyLicenseAttribute(string strName)
        {
            m_strName = strName;
        }

        /// <summary>
        /// Feature name.
        /// </summary>
        public string Name
        {
            get { return m_strName; }
        }

        public bool IsLicensed
        {
            get { return false; }
        }

        public LicenseType LicenseType
        {
            get { return LicenseType.RUNTIME; }
        }

        /// <summary>
        /// Setting true records a request, which is refused; reading always gives false.
        /// </summary>
        public bool Use
        {
            get { return false; }
            set
            {
                if (value)
                {
                    lock (Requests)
                    {
                        Requests.Add(IXRANEX.Managed.Application.ShowOEMError);
                    }
                }
            }
        }
    }
}
