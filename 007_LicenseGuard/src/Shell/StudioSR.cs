/*
 * Gives static access to the start-page strings in the culture set on Culture. The assembly
 * attribute names this class, and ShellHost.Localize calls Localize on every such attribute.
 */
using System.Globalization;
using System.Resources;
using Devart.Shell.Integration;

[assembly: LocalizableResources(typeof(Devart.DbForge.StudioSR))]

namespace Devart.DbForge
{
	public static class StudioSR
	{
		private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(StudioSR));

		/// <summary>
		/// When null, ResourceManager.GetString uses the current UI culture.
		/// </summary>
		public static CultureInfo Culture { get; set; }

		/// <summary>
		/// GetString returns null for a name that is missing from the resources.
		/// </summary>
		private static string Get(string name) => resources.GetString(name, Culture);

		/// <summary>
		/// Each property name doubles as its resource key through nameof, so renaming a property
		/// changes the key it reads.
		/// </summary>
		public static string StartPageCaption => Get(nameof(StartPageCaption));
		public static string StartPage_Featured => Get(nameof(StartPage_Featured));
		public static string StartPage_Essentials => Get(nameof(StartPage_Essentials));
		public static string StartPage_NewDataGeneratorName => Get(nameof(StartPage_NewDataGeneratorName));
		public static string StartPage_NewDataGeneratorDescription => Get(nameof(StartPage_NewDataGeneratorDescription));
		public static string StartPage_OpenDataGeneratorName => Get(nameof(StartPage_OpenDataGeneratorName));
		public static string StartPage_OpenDataGeneratorDescription => Get(nameof(StartPage_OpenDataGeneratorDescription));
		public static string StartPage_ConnectionManagerName => Get(nameof(StartPage_ConnectionManagerName));
		public static string StartPage_ConnectionManagerDescription => Get(nameof(StartPage_ConnectionManagerDescription));
		public static string StartPage_NewSqlName => Get(nameof(StartPage_NewSqlName));
		public static string StartPage_NewSqlDescription => Get(nameof(StartPage_NewSqlDescription));
		public static string StartPage_ExecuteScriptName => Get(nameof(StartPage_ExecuteScriptName));
		public static string StartPage_ExecuteScriptDescription => Get(nameof(StartPage_ExecuteScriptDescription));
	}
}
