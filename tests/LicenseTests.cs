using System;
using System.IO;
using IXRANEX.Managed.License;
using Xunit;

namespace IXRANEX.Managed.Tests
{
	public class LicenseTests
	{
		[CompanyLicense("F1")]
		private class FeatureOne
		{
		}

		private class Unmarked
		{
		}

		[OpenLicense(LicenseType.DEVELOPMENT)]
		private class ForDevelopers
		{
		}

		[Fact]
		public void CompanyLicenceIsRefusedAndNamesTheLastToolkitListingTheFeature()
		{
			string strDir = Path.Combine(Path.GetTempPath(), "h10lic" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strDir);
			try
			{
				string strPath = Path.Combine(strDir, "ToolkitInfo.xml");
				File.WriteAllText(strPath, "<ToolkitInfo><Toolkit ID=\"TK_A\"><Feature ID=\"F0\"/><Feature ID=\"F1\"/></Toolkit>"
					+ "<Toolkit ID=\"TK_B\"><Feature ID=\"F1\"/></Toolkit><Toolkit ID=\"TK_C\"><Feature ID=\"F2\"/></Toolkit></ToolkitInfo>");
				CheckLicenseManager.ToolkitInfoPath = strPath;
				CompanyLicenseAttribute.Requests.Clear();

				string msg = "untouched";
				Assert.False(CheckLicenseObject.CheckLicense(typeof(FeatureOne), ref msg));
				Assert.Equal("The feature F1 needs a licence for toolkit TK_B.", msg);
				Assert.False(Application.ShowOEMError);

				msg = null;
				Assert.False(CheckLicenseObject.CheckLicenseNoErrorMsg(typeof(FeatureOne), ref msg));
				Assert.Equal("The feature F1 needs a licence for toolkit TK_B.", msg);
				Assert.Equal(new[] { true, false }, CompanyLicenseAttribute.Requests);

				CheckLicenseManager.ToolkitInfoPath = Path.Combine(strDir, "missing.xml");
				msg = null;
				Assert.False(CheckLicenseObject.CheckLicense(new FeatureOne(), ref msg));
				Assert.Equal("The feature F1 needs a licence for toolkit .", msg);
				Assert.Equal(3, CompanyLicenseAttribute.Requests.Count);
			}
			finally
			{
				CheckLicenseManager.ToolkitInfoPath = null;
				Directory.Delete(strDir, true);
			}
		}

		[Fact]
		public void OpenLicencesAreRefusedWithTheirFixedFeatureIds()
		{
			string msg = null;
			Assert.False(CheckLicenseObject.CheckLicense(new Unmarked(), ref msg));
			Assert.Equal("The feature DFPRE_API_RUNTIME needs a licence for toolkit DFPRE_API_RUNTIME.", msg);

			Assert.False(CheckLicenseObject.CheckLicense(typeof(ForDevelopers), ref msg));
			Assert.Equal("The feature DFPRE_API_DEVELOPMENT needs a licence for toolkit DAFUL_API_DEVELOPMENT.", msg);
		}
	}
}
