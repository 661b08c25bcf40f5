/*
 * Turns edition names and logo XAML into presentation assets. An edition code or full name maps to
 * a palette colour, and that colour picks a skin colour. The logo XAML has its edition and version
 * placeholders filled in before it is rendered. All members are static and share no state.
 */
using System.Drawing;
using System.Text;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Properties;
using Devart.Windows.Forms.Drawing;

namespace Devart.DbForge.Core
{
	public class ProductPresentation
	{
		/// <summary>
		/// Matching ignores case and accepts both the short code and the full name, so "std" and
		/// "STANDARD" both give Standard. Any other value falls back to Professional, and a null
		/// edition throws because Equals is called on it.
		/// </summary>
		public static PaletteColor GetEditionColor(string edition)
		{
			if (edition.Equals("Pro", System.StringComparison.InvariantCultureIgnoreCase) || edition.Equals("Professional", System.StringComparison.InvariantCultureIgnoreCase))
				return PaletteColor.Professional;
			if (edition.Equals("Std", System.StringComparison.InvariantCultureIgnoreCase) || edition.Equals("Standard", System.StringComparison.InvariantCultureIgnoreCase))
				return PaletteColor.Standard;
			if (edition.Equals("Ent", System.StringComparison.InvariantCultureIgnoreCase) || edition.Equals("Enterprise", System.StringComparison.InvariantCultureIgnoreCase))
				return PaletteColor.Enterprise;
			if (edition.Equals("Exp", System.StringComparison.InvariantCultureIgnoreCase) || edition.Equals("Express", System.StringComparison.InvariantCultureIgnoreCase))
				return PaletteColor.Express;
			return PaletteColor.Professional;
		}

		public static Image GetAboutImage(Image aboutBackground, string logoXaml)
		{
			// Drawing goes onto a new bitmap copied from the background, so the caller's image is
			// not modified. The graphics context and the logo are disposed, and the returned
			// bitmap belongs to the caller.
			var aboutBmp = new Bitmap(aboutBackground);
			//логотип
			aboutBmp.SetResolution(96, 96);
			using (var g = Graphics.FromImage(aboutBmp))
			using (var logo = XamlImage.Load(logoXaml, 64, 74, 1, 1))
				g.DrawImage(logo, 5, 24);
			return aboutBmp;
		}
		
		public static Image GetLogoFull(IProductInfo productInfo, string logoXaml, double dpiX, double dpiY)
		{
			// When neither placeholder is present, the XAML is rendered unchanged and the product
			// info is never queried.
			bool hasEditionPlaceholder = logoXaml.IndexOf("{EDT}", System.StringComparison.InvariantCulture) >= 0;
			bool hasVersionPlaceholder = logoXaml.IndexOf("{VERSION}", System.StringComparison.InvariantCulture) >= 0;
			if (hasEditionPlaceholder || hasVersionPlaceholder)
			{
				// The result is upper-cased before use, so GetString must not return null here.
				var edition = productInfo.GetString("ProductEditionSite").ToUpper();
				var sb = new StringBuilder(logoXaml);
				if (hasEditionPlaceholder)
				{
					sb.Replace("{EDT}", edition);
					// Every occurrence of the text "Red" in the markup becomes an #AARRGGBB
					// colour. For example, the fixed Professional green (56,138,52) at full alpha
					// becomes #ff388a34.
					var color = GetLogoColor(edition);
					sb.Replace("Red", $"#{color.A:x2}{color.R:x2}{color.G:x2}{color.B:x2}");
				}
				if (hasVersionPlaceholder)
					sb.Replace("{VERSION}", $"{GlossaryRes.Version}: {productInfo.Version.Major}.{productInfo.Version.Minor}.{productInfo.Version.Build}");
				logoXaml = sb.ToString();
			}
			return XamlImage.Load(logoXaml, dpiX, dpiY);
		}

		private static System.Drawing.Color GetSkinColor(SkinColors colorKey)
		{
			// With a visual style active the skin supplies every colour; the fixed values below
			// apply only without one.
			if (ServiceManager.VisualStyle != null)
				return ServiceManager.VisualStyle.GetColor(colorKey);

			// Unlisted keys throw NotSupportedException, so any key added to GetLogoColor must
			// also be handled here for the case with no visual style.
			switch (colorKey)
			{
				case SkinColors.TextHyperlink:
				case SkinColors.HyperLink:
					return System.Drawing.Color.FromArgb(0x0, 0x95, 0xd7);
				case SkinColors.TextBoxPopupContent:
				case SkinColors.Color_BrandOrange:
					return System.Drawing.Color.FromArgb(224, 76, 6);
				case SkinColors.TestPopupContent:
				case SkinColors.Color_BrandRed:
					return System.Drawing.Color.FromArgb(189, 30, 45);
				case SkinColors.Color_BrandGreen:
					return System.Drawing.Color.FromArgb(56, 138, 52);
				default:
					throw new System.NotSupportedException("Unknown color: " + colorKey);
			}
		}

		/// <summary>
		/// The edition goes through GetEditionColor and then to a skin colour: Professional green,
		/// Standard red, Enterprise hyperlink colour, Express orange. The default branch repeats
		/// Professional.
		/// </summary>
		private static System.Drawing.Color GetLogoColor(string edition)
		{
			switch (GetEditionColor(edition))
			{
					case PaletteColor.Professional: return GetSkinColor(SkinColors.Color_BrandGreen);
					case PaletteColor.Standard: return GetSkinColor(SkinColors.Color_BrandRed);
					case PaletteColor.Enterprise: return GetSkinColor(SkinColors.HyperLink);
					case PaletteColor.Express: return GetSkinColor(SkinColors.Color_BrandOrange);
				default:
					return GetSkinColor(SkinColors.Color_BrandGreen);
			}
		}
	} //class ProductPresentation
}
