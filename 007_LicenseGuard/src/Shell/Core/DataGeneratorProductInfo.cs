/*
 * Declares the assembly's product, company, title and version attributes. The Data Generator
 * product info then points its home, support, ordering and documentation links at the WwwDevart
 * and HttpDocsDevart bases and sets its site code.
 */
using Devart.DbForge.Core;
using Devart.DbForge.Trial;
using Devart.Shell;

[assembly: ProductInfo(ProductName = "Data Generator", ProductPrefix = "for MySQL", CompanyName = "Devart", ConfigFolderName = "DataGeneratorMySql")]
[assembly: System.Reflection.AssemblyVersion("1.0.0.0")]
[assembly: System.Reflection.AssemblyProduct("Data Generator for MySQL")]
[assembly: System.Reflection.AssemblyCompany("Devart")]
[assembly: System.Reflection.AssemblyTitle("Data Generator for MySQL")]

namespace Devart.DbForge.Shell.Core
{
	/// <summary>
	/// The product's facts and links; its licence state comes from the licence check in 008.
	/// </summary>
	public class DataGeneratorProductInfo : TrialProductInfo
	{
		public DataGeneratorProductInfo()
		{
			ProductEditionSite = "Exp";
			SetHomePage(WwwDevart + "products/data-generator/");
			SetSupport(WwwDevart + "support/");
			SetFindOutMore(WwwDevart + "products/data-generator/");
			SetOrderLink(WwwDevart + "products/data-generator/ordering.html");
			SetDocumentationLink(HttpDocsDevart + "data-generator/");
			SetSiteCode("dgmysql");
		}

		/// <summary>
		/// Overrides the base factory so that licence information comes from a ProgramLicenseInfo
		/// bound to this product info.
		/// </summary>
		protected override ILicenseInfo CreateLicenseInfo()
		{
			return new ProgramLicenseInfo(this);
		}
	}
}
