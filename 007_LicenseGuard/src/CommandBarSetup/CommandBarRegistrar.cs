/*
 * Registers buttons with the shell's command bar service. ExecuteScript is placed in both
 * CRDatabaseMenu and ToolbarStandard. The scripts-folder command is added to TasksMenu only when
 * the ComparerScriptsFolder feature is available.
 */
using Devart.DbForge.Core.Trial;
using Devart.DbForge.Trial;
using Devart.Shell;

namespace CommandBarSetup
{
	/// <summary>
	/// This class can be used to add custom command bars.
	/// </summary>
	internal class CommandBarRegistrar
	{
		public static void RegisterCommandBars()
		{
			ICommandBarService commandBarService = ServiceManager.CommandBars;

			commandBarService.AddBarControl(CommandBarControlType.Button, "ExecuteScript",
							"ScriptExecution", "CRDatabaseMenu", 3020, null);
			commandBarService.AddBarControl(CommandBarControlType.Button, "ExecuteScript",
				"ScriptExecution", "ToolbarStandard", 600, -1, CommandBarItemFlags.ShowInText);

			// When the feature is unavailable, the menu item is skipped and no other placement
			// changes.
			if (ServiceManager.Features.IsAvailable("ComparerScriptsFolder"))
				commandBarService.AddBarControl(CommandBarControlType.Button, "CreateScriptsFolderMenu", "Database",
												"TasksMenu", 730, null);
		}

	}
}
