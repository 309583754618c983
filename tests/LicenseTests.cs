/*
 * Checks how licences are refused. A class marked with a company licence for feature F1 is refused
 * with a message naming a toolkit looked up in a ToolkitInfo XML file that the test writes itself.
 * A class with no licence attribute, or with an open development licence, is refused with a
 * message tested against the resource text's pattern. The first test points the static
 * CheckLicenseManager.ToolkitInfoPath at its own file and sets it back to null in finally, so
 * other tests do not read that file.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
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
			// A fresh folder named from a new GUID keeps runs from sharing or overwriting each
			// other's ToolkitInfo.xml.
			string strDir = Path.Combine(Path.GetTempPath(), "LicenseTests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strDir);
			try
			{
				string strPath = Path.Combine(strDir, "ToolkitInfo.xml");
				// F1 is listed under both TK_A and TK_B, and TK_C lists only F2, so the expected
				// message naming TK_B shows that the last toolkit listing the feature is the one
				// reported.
				File.WriteAllText(strPath, "<ToolkitInfo><Toolkit ID=\"TK_A\"><Feature ID=\"F0\"/><Feature ID=\"F1\"/></Toolkit>"
					+ "<Toolkit ID=\"TK_B\"><Feature ID=\"F1\"/></Toolkit><Toolkit ID=\"TK_C\"><Feature ID=\"F2\"/></Toolkit></ToolkitInfo>");
				CheckLicenseManager.ToolkitInfoPath = strPath;
				// Requests is static, so it is cleared here so that the counts checked below hold
				// only this test's calls.
				CompanyLicenseAttribute.Requests.Clear();

				string msg = "untouched";
				Assert.False(CheckLicenseObject.CheckLicense(typeof(FeatureOne), ref msg));
				Assert.Equal("The feature F1 needs a licence for toolkit TK_B.", msg);
				Assert.False(Application.ShowOEMError);

				msg = null;
				Assert.False(CheckLicenseObject.CheckLicenseNoErrorMsg(typeof(FeatureOne), ref msg));
				Assert.Equal("The feature F1 needs a licence for toolkit TK_B.", msg);
				// The call through CheckLicense is recorded as true and the one through
				// CheckLicenseNoErrorMsg as false, in call order.
				Assert.Equal(new[] { true, false }, CompanyLicenseAttribute.Requests);

				// With the toolkit file missing, the toolkit name in the message is empty, so it
				// ends in "toolkit .", and the request is still recorded, making three.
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
		public void OpenLicencesAreRefusedNamingTheirFeatureAndToolkit()
		{
			// Regex.Escape turns "{" into "\{" but leaves "}" alone, which is why "\{0}" and
			// "\{1}" are the strings replaced by word captures. The anchored pattern checks the
			// message's form without copying the resource wording into the test.
			Regex form = new Regex("^" + Regex.Escape(Utility.Resource.GetText("ID_INFORM_NoLicenseFeatureInDlg")).Replace(@"\{0}", @"(\w+)").Replace(@"\{1}", @"(\w+)") + "$");
			string msg = null;
			Assert.False(CheckLicenseObject.CheckLicense(new Unmarked(), ref msg));
			Match runtime = form.Match(msg);
			Assert.True(runtime.Success);
			// For an unmarked class, both placeholders carry the same word.
			Assert.Equal(runtime.Groups[1].Value, runtime.Groups[2].Value);

			Assert.False(CheckLicenseObject.CheckLicense(typeof(ForDevelopers), ref msg));
			Match development = form.Match(msg);
			Assert.True(development.Success);
			// For a development licence, the two placeholders carry different words.
			Assert.NotEqual(development.Groups[1].Value, development.Groups[2].Value);
		}
	}
}
