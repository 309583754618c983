/*
 * Decides whether a license for an object or a type is available and, when it is not, builds the
 * message to show. The public overloads resolve an ILicense through LicenseManager and hand it to
 * one private check. That check can retry a company-type license by setting its Use flag, and it
 * turns the OEM error display on around that step when messages are wanted. GetLicenseErrorMessage
 * turns the license into formatted text, looking up which toolkit in the toolkit info file lists a
 * company feature.
 */
using System;

using IXRANEX.Managed.License;
using IXRANEX.Managed.Utility;
using IXRANEX.Managed.History;
using ToolkitStructure;

namespace IXRANEX.Managed
{
	/// <summary>
	///  License check class of factory object.
	/// </summary>
	public class CheckLicenseObject
	{
		/// <summary>
		/// Check license of object.
		/// </summary>
		/// <param name="ob">FactoryObject.</param>
		/// <param name="strErrorMsg">out string.</param>
		/// <returns>returns bool.</returns>
		public static bool CheckLicense(object ob, ref string strErrorMsg)
		{
			return CheckLicense(LicenseManager.GetLicense(ob), ref strErrorMsg, true);
		}

		/// <summary>
		/// CheckLicense
		/// </summary>
		/// <param name="type">type</param>
		/// <param name="strErrorMsg">strErrorMsg.</param>
		/// <returns>result.</returns>
		public static bool CheckLicense(Type type, ref string strErrorMsg)
		{
			return CheckLicense(LicenseManager.GetLicenseFromType(type), ref strErrorMsg, true);
		}


		/// <summary>
		/// CheckLicenseNoErrorMsg
		/// </summary>
		/// <param name="type">type</param>
		/// <param name="strErrorMsg">strErrorMsg.</param>
		/// <returns>result.</returns>
		public static bool CheckLicenseNoErrorMsg(Type type, ref string strErrorMsg)
		{
			// Runs the same check as the Type overload, but the OEM error display stays off while
			// Use is set. strErrorMsg is still filled on failure.
			return CheckLicense(LicenseManager.GetLicenseFromType(type), ref strErrorMsg, false);
		}

		/// <summary>
		/// CheckLicense
		/// </summary>
		/// <param name="lic">ILicense</param>
		/// <param name="strErrorMsg">strErrorMsg.</param>
		/// <returns>result.</returns>
		private static bool CheckLicense(ILicense lic, ref string strErrorMsg, bool bShowErrorMsg)
		{
			if (!lic.IsLicensed)
			{
				if (lic is CompanyLicenseAttribute)
				{
					CompanyLicenseAttribute clic = lic as CompanyLicenseAttribute;

					// ShowOEMError is raised only around the Use assignment and reset to false
					// right after, whatever bShowErrorMsg was.
					Application.ShowOEMError = bShowErrorMsg;
					clic.Use = true;
					Application.ShowOEMError = false;

					// Use is read back after being set. Only a true reading lets an unlicensed
					// company license pass without a message.
					if (clic.Use)
					{
						return true;
					}
				}

				// Reached for an unlicensed license that is not company type, or whose Use stayed
				// false.
				strErrorMsg = GetLicenseErrorMessage(lic);

				return false;
			}
			return true;
		}

		/// <summary>
		/// GetLicenseErrorMessage
		/// </summary>
		/// <param name="lic">ILicense</param>
		/// <returns>result.</returns>
		public static string GetLicenseErrorMessage(ILicense lic)
		{
			string strMsg = string.Empty;
			string strToolkitID = string.Empty;
			string strToolkitInfoPath = CheckLicenseManager.GetToolkitInfoPath();

			if (lic is CompanyLicenseAttribute)
			{
				CompanyLicenseAttribute clic = lic as CompanyLicenseAttribute;
				ToolkitInfo tkInfo = null;

				// A toolkit info file that cannot be opened is ignored, and the toolkit ID in the
				// message stays empty.
				try
				{
					tkInfo = ToolkitUtility.Open(strToolkitInfoPath);
				}
				catch(Exception)
				{
				}

				if (null != tkInfo)
				{
					// Every toolkit and feature is scanned without stopping, so if several
					// toolkits list the feature, the last match wins.
					foreach (Toolkit tk in tkInfo.ToolkitList)
					{
						foreach (Feature ft in tk.FeatureList)
						{
							if (ft.ID.Equals(clic.Name))
							{
								strToolkitID = tk.ID;
							}
						}
					}
				}

				strMsg = string.Format(Utility.Resource.GetText("ID_INFORM_NoLicenseFeatureInDlg"), strToolkitID, clic.Name);
			}
			else if (lic is OpenLicenseAttribute)
			{
				// An open license of any other type leaves the message empty.
				if (lic.LicenseType == LicenseType.DEVELOPMENT)
				{
					strMsg = string.Format(Utility.Resource.GetText("ID_INFORM_NoLicenseFeatureInDlg"), "DAFUL_API_DEVELOPMENT", "DFPRE_API_DEVELOPMENT");
				}
				else if (lic.LicenseType == LicenseType.RUNTIME)
				{
					strMsg = string.Format(Utility.Resource.GetText("ID_INFORM_NoLicenseFeatureInDlg"), "DFPRE_API_RUNTIME", "DFPRE_API_RUNTIME");
				}
			}

			return strMsg;
		}
	}
}
