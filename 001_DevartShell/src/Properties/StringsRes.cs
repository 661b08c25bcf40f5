/*
 * Marks both resource classes as localizable and exposes the StringsRes strings, each property
 * looking up the key equal to its own name.
 */
using System.Globalization;
using System.Resources;
using Devart.Shell.Integration;

[assembly: LocalizableResources(typeof(Devart.Shell.Properties.StringsRes))]
[assembly: LocalizableResources(typeof(Devart.Shell.Properties.GlossaryRes))]

namespace Devart.Shell.Properties;

public static class StringsRes
{
	/// <summary>
	/// The manager is made on first use of the class; without a matching embedded .resx, that use
	/// fails with a TypeInitializationException.
	/// </summary>
	private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(StringsRes));

	public static CultureInfo Culture { get; set; }

	/// <summary>
	/// A missing key returns the key itself: without a MenuFile entry, MenuFile is "MenuFile". A
	/// null Culture means the current UI culture.
	/// </summary>
	public static string GetString(string name) => resources.GetString(name, Culture) ?? name;

	public static string DevartCopyrightFormat => GetString(nameof(DevartCopyrightFormat));
	public static string MenuFile => GetString(nameof(MenuFile));
	public static string MenuDatabase => GetString(nameof(MenuDatabase));
	public static string MenuTasks => GetString(nameof(MenuTasks));
	public static string MenuTools => GetString(nameof(MenuTools));
	public static string MenuHelp => GetString(nameof(MenuHelp));
	public static string ToolbarStandard => GetString(nameof(ToolbarStandard));
	public static string CommandExit => GetString(nameof(CommandExit));
	public static string CommandOptions => GetString(nameof(CommandOptions));
	public static string CommandAbout => GetString(nameof(CommandAbout));
	public static string CommandOpenFile => GetString(nameof(CommandOpenFile));
	public static string CommandSave => GetString(nameof(CommandSave));
	public static string CommandClose => GetString(nameof(CommandClose));
	public static string OptionsCaption => GetString(nameof(OptionsCaption));
	public static string AboutCaption => GetString(nameof(AboutCaption));
	public static string Edition => GetString(nameof(Edition));
}
