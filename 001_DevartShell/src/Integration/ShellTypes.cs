/*
 * Declares the contracts through which parts and products describe themselves to the shell: the
 * host handed to modules, the class attributes that ModuleLoader reads, and the product, license
 * and assembly-level product-info types.
 */
using System;
using System.Drawing;
using Devart.Shell.Controls;

namespace Devart.Shell;

/// <summary>
/// The host object that the shell hands to each module's Attach.
/// </summary>
public interface IShellIntegration
{
	Integration.Interfaces.ICommandsIntegration Commands { get; }

	Integration.Interfaces.IServicesIntegration Services { get; }
}

[AttributeUsage(AttributeTargets.Class)]
public class ModuleAttribute : Attribute
{
	public ModuleAttribute(string id, bool isProvider)
	{
		Id = id;
		IsProvider = isProvider;
	}

	public string Id { get; }
	public bool IsProvider { get; }
	/// <summary>
	/// With no feature service, only modules whose Feature is null or empty are loaded.
	/// </summary>
	public string Feature { get; set; }
}

[AttributeUsage(AttributeTargets.Class)]
public class ToolWindowAttribute : Attribute
{
	public string Id { get; set; }
	public int ImageId { get; set; }
	public Type Resource { get; set; }

	/// <summary>
	/// The resource key of the caption.
	/// </summary>
	public string Name { get; set; }

	/// <summary>
	/// Reads a static property named Name from the Resource type: Resource StringsRes with Name
	/// MenuFile gives StringsRes.MenuFile. Without a Resource, without such a property, or without
	/// a string value, the key itself is the caption.
	/// </summary>
	public string GetCaption() => Resource?.GetProperty(Name)?.GetValue(null) as string ?? Name;
}

[AttributeUsage(AttributeTargets.Class)]
public class ToolWindowLayoutAttribute : Attribute
{
	public bool Pinned { get; set; }
	public bool RestoreVisibility { get; set; }
}

/// <summary>
/// Editions are separate bits so they can be combined: Professional | Enterprise is 6.
/// </summary>
[Flags]
public enum BuildType
{
	Express = 1,
	Professional = 2,
	Enterprise = 4
}

public enum ProductImage
{
	Splash,
	AboutBackground
}

public enum PaletteColor
{
	Professional,
	Standard,
	Enterprise,
	Express
}

public interface IProductInfo
{
	string GetString(string type);

	Version Version { get; }

	Icon Icon { get; }

	BuildType BuildType { get; }

	Image GetImage(ProductImage imageType);

	string GetLocalizationSuffix(bool withSlash);
}

public interface ILicenseOwner
{
}

public interface ILicenseInfo
{
	string HardwareId { get; }
	int EvaluationCurrent { get; }
	int EvaluationDaysLeft { get; }
	int EvaluationDays { get; }
	bool EvaluationEnabled { get; }
	bool EvaluationExpired { get; }
	ILicenseOwner Owner { get; }
	bool Licensed { get; }
	string EvaluationText { get; }
	string Edition { get; }

	void ValidateLicense(bool showExpiredForm);
}

[AttributeUsage(AttributeTargets.Assembly)]
public class ProductInfoAttribute : Attribute
{
	public string ProductName { get; set; }
	public string ProductEdition { get; set; }
	public string ProductPrefix { get; set; }
	public string CompanyName { get; set; }
	public string BuildType { get; set; }
	public string ConfigFolderName { get; set; }
}
