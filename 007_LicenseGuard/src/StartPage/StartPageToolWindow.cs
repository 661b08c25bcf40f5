/*
 * Builds the start page tool window. A mini start page model is filled with featured and
 * essentials command links, shown through a MiniToolStartPage control, and disposed with the
 * window.
 */
using System.Windows.Forms;
using Devart.DbForge;
using Devart.DbForge.Shell.StartPage.Model;
using Devart.DbForge.Shell.StartPage.View;
using Devart.Shell;
using Devart.Shell.Controls;

namespace StartPage
{
	[ToolWindow(Id = "22FAD0BA-CC6D-49EE-9C0C-0A12BA977E93", ImageId = 23, Resource = typeof(global::Devart.DbForge.StudioSR), Name = "StartPageCaption")]
	[ToolWindowLayout(Pinned = true, RestoreVisibility = false)]
	class StartPageToolWindow : ToolWindowControl
	{
		private readonly MiniToolStartPageModel _model;

		public StartPageToolWindow()
		{
			Name = "StartPageToolWindowControl";

			_model = new MiniToolStartPageModel();
			_model.FeaturedCommandLinks.Add(CommandLinkModel.CreateDataGeneratorCommand("Ent"));
			_model.FeaturedCommandLinks.Add(OpenDataGeneratorFileCommand());

			_model.EssentialsCommandLinks.Add(CommandLinkModel.CreateConnectionManagerCommand());
			_model.EssentialsCommandLinks.Add(CommandLinkModel.CreateSqlEditorCommand());
			_model.EssentialsCommandLinks.Add(CommandLinkModel.CreateExecuteScriptCommand());

			// The view is created only after every link is in the model. Adding it to Controls
			// makes the base Dispose release it.
			MiniToolStartPage miniToolStartPage = new MiniToolStartPage(_model);
			Controls.Add(miniToolStartPage);
		}

		protected override void Dispose(bool disposing)
		{
			// The model is disposed only on explicit disposal, before the base class releases the
			// child controls.
			if (disposing)
				_model.Dispose();

			base.Dispose(disposing);
		}

		#region Static Methods

		/// <summary>
		/// Builds the featured "open file" link from localized start page strings and image 0, with
		/// "DataGenerator" and "OpenFile" as the command identifiers.
		/// </summary>
		private static CommandLinkModel OpenDataGeneratorFileCommand()
		{
			return new CommandLinkModel("liOpen",
				StudioSR.StartPage_OpenDataGeneratorName,
				StudioSR.StartPage_OpenDataGeneratorDescription,
				CommandLinkModel.CreateImage(0), "DataGenerator", "OpenFile");
		}
		#endregion
	}
}
