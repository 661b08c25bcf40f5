using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Properties;

namespace Devart.DbForge.Core
{
	public abstract class ProductInfo : IProductInfo
	{
		protected const string Studio = "dbForge Studio";

		protected const string WwwDevart = "www.devart.example/";
		protected const string HttpDevart = "http://www.devart.example/";
		protected const string HttpDocsDevart = "http://docs.devart.example/";
		protected const string HttpDevartUserVoice = "http://feedback.devart.example/";

		private string m_productEditionSite;
		private string m_homePage;
		private string m_supportLink;
		private string m_findOutMoreLink;
		private string m_orderLink;
		private string m_blogLink;
		private string m_documentationLink;
		private string m_gettingStartedLink;
		private string m_videoTutorialsLink;
		private string m_suggestFeatureLink;
		private string m_feedbackLink;
		private string m_moreToolsLink;
		private string m_siteCode;
		private string m_topProductLink;
		private string m_editionComparisonLink;

		private readonly string _configFolderName;
		private Icon _icon;
		private string _restrictionMessage;
		private string _visualStudioGalleryLink;
		private string _productEdition;
		private string _productName;
		private string _productShortName;
		private string _productFullName;
		private string adConfig;
		private string imageResourceName;
		private string iconResourceName;
		private string aboutImageName;
		private string customerPortalLink;
		private string gitSourceControlLink;

		private Version _version;

		public ProductInfo()
		{
			ImageResourceName = "App.png";
			IconResourceName = "App.ico";
			AboutImageName = "About.jpg";
			var assembly = GetType().Assembly;
			var productAttr = Attribute.GetCustomAttribute(assembly, typeof(ProductInfoAttribute)) as ProductInfoAttribute;
			ProductShortName = productAttr.ProductName;
			var sb = new StringBuilder(ProductShortName);
			if (!string.IsNullOrEmpty(productAttr.ProductEdition))
				sb.Append(" ").Append(productAttr.ProductEdition);
			if (!string.IsNullOrEmpty(productAttr.ProductPrefix))
				sb.Append(" ").Append(productAttr.ProductPrefix);
			ProductName = sb.ToString();
			sb.Length = 0;
			sb.Append(productAttr.CompanyName).Append(" ").Append(ProductShortName);
			if (!string.IsNullOrEmpty(productAttr.BuildType))
				sb.Append(" ").Append(productAttr.BuildType);
			if (!string.IsNullOrEmpty(productAttr.ProductPrefix))
				sb.Append(" ").Append(productAttr.ProductPrefix);
			ProductFullName = sb.ToString();
			_configFolderName = productAttr.ConfigFolderName;
			Version = assembly.GetName().Version;
			CustomerPortalLink = "https://id.devart.example/";
		}

		protected string ProductEdition
		{
			get { return _productEdition; }
			private set { _productEdition = value; }
		}

		protected string ProductEditionSite
		{
			get { return m_productEditionSite; }
			set
			{
				if (m_productEditionSite != value)
				{
					m_productEditionSite = value;
					ProductEdition = GetEdition(m_productEditionSite);
				}
			}
		}

		protected virtual Icon LoadIcon()
		{
			foreach (string resName in Assembly.GetExecutingAssembly().GetManifestResourceNames())
				if (resName.EndsWith(IconResourceName, StringComparison.InvariantCultureIgnoreCase))
				{
					var streamIcon = Assembly.GetExecutingAssembly().GetManifestResourceStream(resName);
					if (streamIcon != null) return new Icon(streamIcon);
				}
			return null;
		}

		protected string ProductName
		{
			get { return _productName; }
			private set { _productName = value; }
		}

		protected string ProductShortName
		{
			get { return _productShortName; }
			private set { _productShortName = value; }
		}

		protected string ProductFullName
		{
			get { return _productFullName; }
			private set { _productFullName = value; }
		}

		protected string AdConfig
		{
			get { return adConfig; }
			set { adConfig = value; }
		}
		protected string ImageResourceName
		{
			get { return imageResourceName; }
			set { imageResourceName = value; }
		}
		protected string IconResourceName
		{
			get { return iconResourceName; }
			set { iconResourceName = value; }
		}
		protected string AboutImageName
		{
			get { return aboutImageName; }
			set { aboutImageName = value; }
		}

		protected string CustomerPortalLink
		{
			get { return customerPortalLink; }
			set { customerPortalLink = value; }
		}

		protected string GitSourceControlLink
		{
			get { return gitSourceControlLink; }
			set { gitSourceControlLink = value; }
		}

		protected void SetVersion(Version productVersion)
		{
			Version = productVersion;
		}

		protected void SetHomePage(string address)
		{
			if (address.StartsWith("http://"))
				m_homePage = address;
			else
				m_homePage = "http://" + address;
		}

		protected void SetSupport(string address)
		{
			if (address.StartsWith("http://"))
				m_supportLink = address;
			else
				m_supportLink = "http://" + address;
		}

		protected void SetFindOutMore(string address)
		{
			if (address.StartsWith("http://"))
				m_findOutMoreLink = address;
			else
				m_findOutMoreLink = "http://" + address;
		}

		protected void SetOrderLink(string address)
		{
			if (address.StartsWith("http://"))
				m_orderLink = address;
			else
				m_orderLink = "http://" + address;
		}

		protected void SetBlogLink(string address)
		{
			m_blogLink = address;
		}

		protected void SetDocumentationLink(string address)
		{
			m_documentationLink = address;
		}

		protected void SetGettingStartedLink(string address)
		{
			m_gettingStartedLink = address;
		}

		protected void SetVideoTutorialsLink(string address)
		{
			m_videoTutorialsLink = address;
		}

		protected void SetFeedbackLink(string address)
		{
			m_feedbackLink = address;
		}

		protected void SetMoreToolsLink(string address)
		{
			m_moreToolsLink = address;
		}

		protected void SetSuggestFeatureLink(string address)
		{
			m_suggestFeatureLink = address;
		}

		protected void SetEditionComparisonLink(string address)
		{
			m_editionComparisonLink = address;
		}

		protected void SetSiteCode(string siteCode)
		{
			m_siteCode = siteCode;
		}

		protected void SetTopProductLink(string topProductLink)
		{
			m_topProductLink = topProductLink;
		}

		protected void SetLockedFeaturesRestrictionMessage(string message)
		{
			_restrictionMessage = message;
		}

		protected void SetVisualStudioGalleryLink(string url)
		{
			_visualStudioGalleryLink = url;
		}

		private string _installationFilePrefix;
		protected void SetInstallationFilePrefix(string prefix)
		{
			_installationFilePrefix = prefix;
		}

		public BuildType BuildType
		{
			get
			{
#if F_PRO_ENT
				return BuildType.Professional | BuildType.Enterprise;
#elif F_PRO
				return BuildType.Professional;
#else
				return BuildType.Express;
#endif
			}
		}

		public Icon Icon
		{
			get { return _icon ?? (_icon = LoadIcon()); }
		}

		public Version Version
		{
			get { return _version; }
			private set { _version = value; }
		}

		private Image LoadImage(string imageName)
		{
			if (string.IsNullOrEmpty(imageName))
				return null;
			return MiscUtils.GetBitmap(GetType().Assembly, imageName);
		}

		public Image GetImage(ProductImage imageType)
		{
			return GetImage(imageType, WinUtils.ScaleFactor, WinUtils.ScaleFactor);
		}

		public virtual Image GetImage(ProductImage imageType, double dpiX, double dpiY)
		{
			switch (imageType)
			{
				case ProductImage.Splash:
					return LoadImage(ImageResourceName);
				case ProductImage.AboutBackground:
					return LoadImage(AboutImageName);
				default:
					return null;
			}
		}

		public virtual string GetString(string type)
		{
			return GetProductString(type) ?? string.Empty;
		}

		public string GetLocalizationSuffix(bool withSlash)
		{
			var cult = GetProductCulture();
			var retStr = string.Empty;
			if (cult == "ru-RU")
				retStr = "ru";
			if (withSlash && retStr.Length > 0)
				retStr += "/";
			return retStr;
		}

		private string GetProductCulture()
		{
			var cfg = ConfigurationManager.OpenExeConfiguration(GetType().Assembly.Location);
			var cult = string.Empty;
			if (cfg.AppSettings.Settings["culture"] != null)
				cult = cfg.AppSettings.Settings["culture"].Value;
			return cult;
		}

		private string GetProductString(string type)
		{
			switch (type)
			{
				case "CompanyName":
					return "Devart";
				case "ProductName":
				case "EnvironmentName":
					return ProductName;
				case "ProductShortName":
					return ProductShortName;
				case "ProductFullName":
					return ProductFullName;
				case "CutomerPortalLink":
					return CustomerPortalLink;
				case "SupportLink":
					return m_supportLink;
				case "Copyright":
					return string.Format(ServiceManager.Shell.Culture, StringsRes.DevartCopyrightFormat, DateTime.Now.Year.ToString());
				case "FindOutMoreLink":
					return m_findOutMoreLink;
				case "WebAddress":
					return m_homePage;
				case "RevisionHistory":
					return (m_homePage + "/revision_history.html").Replace("/ru", string.Empty);
				case "OrderLink":
					return m_orderLink;
				case "BlogLink":
					return m_blogLink;
				case "SiteCode":
					return m_siteCode;
				case "AdConfig":
					return AdConfig;
				case "ConfigFolderName":
					return _configFolderName;
				case "ActivationLink":
					return m_documentationLink + "getting-started/activation.html";
				case "DocumentationLink":
					return m_documentationLink;
				case "GettingStartedLink":
					return m_gettingStartedLink;
				case "VideoTutorialsLink":
					return m_videoTutorialsLink;
				case "SuggestFeatureLink":
					return m_suggestFeatureLink;
				case "FeedbackLink":
					return m_feedbackLink;
				case "MoreToolsLink":
					return m_moreToolsLink;
				case "EditionComparisonLink":
					return m_editionComparisonLink;
				case "ProductCulture":
					return GetProductCulture();
				case "ProductEdition":
					return ProductEdition;
				case "ProductEditionSite":
					return m_productEditionSite;
				case "TopProductLink":
					return m_topProductLink;
				case "LockedFeaturesRestrictionMessage":
					return _restrictionMessage;
				case "VisualStudioGalleryLink":
					return _visualStudioGalleryLink;
				case "Eula":
					return "http://www.devart.example/using-website/eula.html";
				case "CommandLineLauncher":
					return GetCommandLineLauncherPath();
				case "GitSourceControlLink":
					return gitSourceControlLink;
				default: return string.Empty;
			}
		}

		public static string GetEdition(string edition)
		{
			if (String.Equals(edition, "Exp", StringComparison.InvariantCultureIgnoreCase))
				return "Express";
			if (String.Equals(edition, "Std", StringComparison.InvariantCultureIgnoreCase))
				return "Standard";
			if (String.Equals(edition, "Pro", StringComparison.InvariantCultureIgnoreCase))
				return "Professional";
			if (String.Equals(edition, "Ent", StringComparison.InvariantCultureIgnoreCase))
				return "Enterprise";
			if (String.Equals(edition, "Ru", StringComparison.InvariantCultureIgnoreCase))
				return "Русская редакция";
			throw new InvalidOperationException("Unknown Edition type: " + edition);
		}

		private string GetCommandLineLauncherPath()
		{
			var clName = Path.GetFileNameWithoutExtension(GetType().Assembly.Location);
			clName += ".com";
			return Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), clName);
		}
	}
}
