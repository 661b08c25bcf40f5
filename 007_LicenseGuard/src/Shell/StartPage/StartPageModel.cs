using System;
using System.Collections.Generic;
using System.Drawing;
using Devart.Shell;

namespace Devart.DbForge.Shell.StartPage.Model
{
	public class StartPageModel : IDisposable
	{
		public virtual void Dispose()
		{
		}
	}

	/// <summary>
	/// The links of the start page, in the order they are shown.
	/// </summary>
	public class MiniToolStartPageModel : StartPageModel
	{
		public IList<CommandLinkModel> FeaturedCommandLinks { get; } = new List<CommandLinkModel>();

		public IList<CommandLinkModel> EssentialsCommandLinks { get; } = new List<CommandLinkModel>();

		public override void Dispose()
		{
			foreach (var link in FeaturedCommandLinks)
				link.Image?.Dispose();
			foreach (var link in EssentialsCommandLinks)
				link.Image?.Dispose();
		}
	}

	/// <summary>
	/// A start page link: a click runs its command (group, name) through the command service.
	/// </summary>
	public class CommandLinkModel
	{
		public CommandLinkModel(string id, string name, string description, Image image, string commandGroup, string commandName)
		{
			Id = id;
			Name = name;
			Description = description;
			Image = image;
			CommandGroup = commandGroup;
			CommandName = commandName;
		}

		public string Id { get; }
		public string Name { get; }
		public string Description { get; }
		public Image Image { get; }
		public string CommandGroup { get; }
		public string CommandName { get; }

		/// <summary>
		/// The edition that the command needs at least, e.g. "Ent"; null when every edition has it.
		/// </summary>
		public string MinEdition { get; set; }

		public bool Execute()
		{
			return ServiceManager.Commands.InvokeCommand(CommandName, CommandGroup);
		}

		public static CommandLinkModel CreateDataGeneratorCommand(string minEdition)
		{
			return new CommandLinkModel("liDataGenerator", StudioSR.StartPage_NewDataGeneratorName, StudioSR.StartPage_NewDataGeneratorDescription,
				CreateImage(1), "DataGenerator", "NewDataGeneration") { MinEdition = minEdition };
		}

		public static CommandLinkModel CreateConnectionManagerCommand()
		{
			return new CommandLinkModel("liConnectionManager", StudioSR.StartPage_ConnectionManagerName, StudioSR.StartPage_ConnectionManagerDescription,
				CreateImage(2), "Database", "ConnectionManager");
		}

		public static CommandLinkModel CreateSqlEditorCommand()
		{
			return new CommandLinkModel("liSqlEditor", StudioSR.StartPage_NewSqlName, StudioSR.StartPage_NewSqlDescription,
				CreateImage(3), "Standard", "NewSql");
		}

		public static CommandLinkModel CreateExecuteScriptCommand()
		{
			return new CommandLinkModel("liExecuteScript", StudioSR.StartPage_ExecuteScriptName, StudioSR.StartPage_ExecuteScriptDescription,
				CreateImage(4), "ScriptExecution", "ExecuteScript");
		}

		/// <summary>
		/// A blank 32×32 placeholder in the link's colour; the product's art is not shipped.
		/// </summary>
		public static Image CreateImage(int index)
		{
			var colors = new[] { Color.SteelBlue, Color.SeaGreen, Color.DarkOrange, Color.SlateGray, Color.IndianRed };
			var bitmap = new Bitmap(32, 32);
			using (var g = Graphics.FromImage(bitmap))
			using (var brush = new SolidBrush(colors[Math.Abs(index) % colors.Length]))
				g.FillRectangle(brush, 4, 4, 24, 24);
			return bitmap;
		}
	}
}
