/*
 * Localized texts of the activation commands, each looked up by its own property name through one
 * resource manager; a null Culture means the current UI culture.
 */
using System.Globalization;
using System.Resources;
using Devart.Shell.Integration;

[assembly: LocalizableResources(typeof(Devart.DbForge.Core.SR))]

namespace Devart.DbForge.Core
{
	public static class SR
	{
		private static readonly ResourceManager resources = Devart.Shell.Common.Utils.ResourceUtils.CreateManager(typeof(SR));

		public static CultureInfo Culture { get; set; }

		public static string ActivateProductCommandText => resources.GetString(nameof(ActivateProductCommandText), Culture);

		public static string DeactivateProductCommandText => resources.GetString(nameof(DeactivateProductCommandText), Culture);
	}
}
