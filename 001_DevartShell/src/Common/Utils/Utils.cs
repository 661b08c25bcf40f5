using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;

namespace Devart.Shell.Common.Utils;

public static class MiscUtils
{
	/// <summary>
	/// Loads the manifest resource whose name ends with the given name; null when there is none.
	/// </summary>
	public static Image GetBitmap(Assembly assembly, string name)
	{
		foreach (var resourceName in assembly.GetManifestResourceNames())
			if (resourceName.EndsWith(name, StringComparison.OrdinalIgnoreCase))
				using (var stream = assembly.GetManifestResourceStream(resourceName))
					return new Bitmap(Image.FromStream(stream));
		return null;
	}
}

public static class WinUtils
{
	/// <summary>
	/// The screen's DPI over 96, so 1.0 on a standard screen.
	/// </summary>
	public static double ScaleFactor
	{
		get
		{
			using (var g = Graphics.FromHwnd(IntPtr.Zero))
				return g.DpiX / 96.0;
		}
	}
}

public static class RegUtils
{
	/// <summary>
	/// The program's folder under the user's documents; created when asked to.
	/// </summary>
	public static string GetApplicationDocumentsDirectory(bool create)
	{
		var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Application.ProductName);
		if (create)
			Directory.CreateDirectory(folder);
		return folder;
	}
}

public static class ResourceUtils
{
	/// <summary>
	/// The resource manager of a resource class: the embedded .resx whose name ends with the class's
	/// name, wherever it lies in the project.
	/// </summary>
	public static System.Resources.ResourceManager CreateManager(Type resourceClass)
	{
		var suffix = "." + resourceClass.Name + ".resources";
		var name = resourceClass.Assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(suffix, StringComparison.Ordinal))
			?? throw new InvalidOperationException("No resources embedded for " + resourceClass.FullName);
		return new System.Resources.ResourceManager(name.Substring(0, name.Length - ".resources".Length), resourceClass.Assembly);
	}
}
