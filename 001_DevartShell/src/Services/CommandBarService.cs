/*
 * Keeps a registry of menus and toolbars and of the controls placed on them. AddBar and
 * AddBarControl only append, and GetControls reads back one bar's controls sorted by position.
 * Bars and controls are linked only by the bar string, so a control can name a bar that was never
 * added. Nothing here removes or merges entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Shell;

public enum CommandBarControlType
{
	Menu,
	Button
}

[Flags]
public enum CommandBarItemFlags
{
	None = 0,
	ShowInText = 1
}

public class CommandBarControl
{
	public CommandBarControlType Type { get; set; }
	public string Command { get; set; }
	public string Group { get; set; }
	public string Bar { get; set; }
	public int Position { get; set; }
	public int? ImageOrGroup { get; set; }
	public CommandBarItemFlags Flags { get; set; }
}

public class CommandBar
{
	public string Id { get; set; }
	public string Caption { get; set; }
	public bool IsToolbar { get; set; }
}

public interface ICommandBarService
{
	/// <summary>
	/// Places a command of a group in a named menu or toolbar, ordered by position.
	/// </summary>
	void AddBarControl(CommandBarControlType type, string command, string group, string bar, int position, int? imageOrGroup, CommandBarItemFlags flags = CommandBarItemFlags.None);

	void AddBar(string id, string caption, bool isToolbar);

	IList<CommandBar> Bars { get; }

	IList<CommandBarControl> GetControls(string bar);
}

public class CommandBarService : ICommandBarService
{
	/// <summary>
	/// Every control of every bar, in one list, in the order they were added.
	/// </summary>
	private readonly List<CommandBarControl> controls = new List<CommandBarControl>();

	public IList<CommandBar> Bars { get; } = new List<CommandBar>();

	public void AddBar(string id, string caption, bool isToolbar)
	{
		Bars.Add(new CommandBar { Id = id, Caption = caption, IsToolbar = isToolbar });
	}

	public void AddBarControl(CommandBarControlType type, string command, string group, string bar, int position, int? imageOrGroup, CommandBarItemFlags flags = CommandBarItemFlags.None)
	{
		controls.Add(new CommandBarControl { Type = type, Command = command, Group = group, Bar = bar, Position = position, ImageOrGroup = imageOrGroup, Flags = flags });
	}

	public IList<CommandBarControl> GetControls(string bar)
	{
		// Bars are matched by exact ordinal string equality. OrderBy is stable, so two controls at
		// position 10 keep the order in which they were added.
		return controls.Where(c => c.Bar == bar).OrderBy(c => c.Position).ToList();
	}
}
