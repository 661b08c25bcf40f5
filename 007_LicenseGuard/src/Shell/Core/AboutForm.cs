using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Devart.DbForge.Core;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Properties;

namespace Devart.DbForge.Shell.Core
{
	/// <summary>
	/// Help → About: the about image with the logo, then name, version, edition and copyright.
	/// </summary>
	public class AboutForm : Form
	{
		public AboutForm(IProductInfo productInfo)
		{
			Text = StringsRes.AboutCaption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(420, 470);
			// Loaded once so that both images are drawn from the same logo markup.
			var logoXaml = LoadLogoXaml();
			var about = ProductPresentation.GetAboutImage(productInfo.GetImage(ProductImage.AboutBackground), logoXaml);
			AboutImage = about;
			LogoImage = ProductPresentation.GetLogoFull(productInfo, logoXaml, 1, 1);
			var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
			// Each picture box is sized to its image, so the flow panel lays out the full picture
			// without scaling.
			panel.Controls.Add(new PictureBox { Image = about, Size = about.Size, Name = "AboutImage" });
			panel.Controls.Add(new PictureBox { Image = LogoImage, Size = LogoImage.Size, Name = "Logo" });
			Info = new[]
			{
				productInfo.GetString("ProductName"),
				GlossaryRes.Version + " " + productInfo.Version,
				StringsRes.Edition + ": " + productInfo.GetString("ProductEdition"),
				productInfo.GetString("Copyright")
			};
			foreach (var line in Info)
				panel.Controls.Add(new Label { Text = line, AutoSize = true });
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			panel.Controls.Add(ok);
			// AcceptButton lets Enter close the dialog with DialogResult.OK.
			AcceptButton = ok;
			Controls.Add(panel);
		}

		public Image AboutImage { get; }
		public Image LogoImage { get; }
		public string[] Info { get; }

		private static string LoadLogoXaml()
		{
			// If the resource "Logo.xaml" is missing, the stream is null and the StreamReader
			// constructor throws ArgumentNullException.
			using (var stream = typeof(AboutForm).Assembly.GetManifestResourceStream("Logo.xaml"))
			using (var reader = new StreamReader(stream))
				return reader.ReadToEnd();
		}
	}
}
