/*
 * Application entry point: sets up WinForms rendering, builds the shell host and runs its main
 * window until it closes.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Devart.DbForge.Shell.Core
{
	internal static class Program
	{
		[STAThread]
		private static int Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// Null when the variable is unset; ShellHost then uses its default path.
			var optionsFile = Environment.GetEnvironmentVariable("DATAGEN_OPTIONS_FILE");
			using (var host = new ShellHost(optionsFile))
			{
				var form = host.Start();
				Application.Run(form);
			}
			return 0;
		}
	}
}
