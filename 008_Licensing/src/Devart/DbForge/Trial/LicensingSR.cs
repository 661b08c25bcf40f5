/*
 * Localized texts for the licensing dialogs and commands. Each property looks up, through one
 * shared ResourceManager, the resource entry whose name is the property's own name, in the culture
 * held by Culture.
 */
using System.Globalization;
using System.Resources;
using Devart.Shell.Integration;

[assembly: LocalizableResources(typeof(Devart.DbForge.Trial.LicensingSR))]

namespace Devart.DbForge.Trial
{
	public static class LicensingSR
	{
		private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(LicensingSR));

		/// <summary>
		/// While null, ResourceManager.GetString uses the current UI culture.
		/// </summary>
		public static CultureInfo Culture { get; set; }

		private static string Get(string name) => resources.GetString(name, Culture);

		public static string LicenseCaption => Get(nameof(LicenseCaption));
		public static string NotLicensedNotice => Get(nameof(NotLicensedNotice));
		public static string NotLicensed => Get(nameof(NotLicensed));
		public static string Licensed => Get(nameof(Licensed));
		public static string HardwareId => Get(nameof(HardwareId));
		public static string HardwareIdUnavailable => Get(nameof(HardwareIdUnavailable));
		public static string ActivationKey => Get(nameof(ActivationKey));
		public static string EmptyKey => Get(nameof(EmptyKey));
		public static string ActivationRefused => Get(nameof(ActivationRefused));
		/// <summary>
		/// Used as a format string with one argument: either a reason text from this class or an
		/// exception message.
		/// </summary>
		public static string ActivationFailed => Get(nameof(ActivationFailed));
		public static string NoValidAnswer => Get(nameof(NoValidAnswer));
		public static string Activated => Get(nameof(Activated));
		public static string Deactivated => Get(nameof(Deactivated));
	}
}
