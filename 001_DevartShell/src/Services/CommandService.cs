/*
 * Stores commands under a "group/name" key, lets handlers and filters register against those keys,
 * and decides each command's state before running it. UpdateCommand resets Enabled and Visible
 * from the behaviour flags, asks the filters, then the handlers, and disables the command when
 * none of them answers. InvokeCommand asks the filters first, refreshes state through
 * UpdateCommand, then runs execute handlers in registration order until one reports a status.
 * GetCommand creates a placeholder for an unknown key, so lookups never return null.
 */
using System;
using System.Collections.Generic;
using Devart.Shell.Core.Interfaces.Services.Command;
using Devart.Shell.Integration.Interfaces;

namespace Devart.Shell;

public class Command : ICommand
{
	public Command(string name, string group, string text, string toolTip, int imageId, CommandBehaviour behaviour)
	{
		Name = name;
		Group = group;
		Text = text;
		ToolTip = toolTip;
		ImageId = imageId;
		Behaviour = behaviour;
		// UpdateCommand later resets Enabled and Visible from the same flags, but it leaves
		// Checked alone, so Checked is derived from the flags only here.
		Enabled = (behaviour & CommandBehaviour.DefaultDisabled) == 0;
		Visible = (behaviour & CommandBehaviour.DefaultInvisible) == 0;
		Checked = (behaviour & CommandBehaviour.DefaultChecked) != 0;
	}

	public string Name { get; }
	public string Group { get; }
	public string Text { get; set; }
	public string ToolTip { get; }
	public int ImageId { get; }
	public CommandBehaviour Behaviour { get; }
	public bool Enabled { get; set; }
	public bool Visible { get; set; }
	public bool Checked { get; set; }
}

/// <summary>
/// Holds the commands, their handlers and the filters; a command that no filter or handler answers
/// is shown disabled.
/// </summary>
public class CommandService : ICommandService, ICommandHandlerRegistrator, ICommandsIntegration
{
	private readonly Dictionary<string, Command> commands = new Dictionary<string, Command>();
	private readonly Dictionary<string, List<KeyValuePair<CommandHandler, CommandHandler>>> handlers = new Dictionary<string, List<KeyValuePair<CommandHandler, CommandHandler>>>();
	private readonly HashSet<string> groups = new HashSet<string>();
	private readonly List<ICommandTarget> filters = new List<ICommandTarget>();

	/// <summary>
	/// Group comes first, so group "Edit" and name "Copy" give the key "Edit/Copy".
	/// </summary>
	private static string Key(string name, string group) => group + "/" + name;

	public void Add(string name, string group, string category, string text, string toolTip, int imageId, CommandBehaviour behavior)
	{
		AddGroup(group);
		// A second Add with the same name and group replaces the stored command object, and
		// callers that already hold the earlier object keep the old one.
		commands[Key(name, group)] = new Command(name, group, text, toolTip, imageId, behavior);
	}

	public bool Contains(string commandName, string commandGroup) => commands.ContainsKey(Key(commandName, commandGroup));

	public void AddGroup(string name) => groups.Add(name);

	public bool ContainsGroup(string name) => groups.Contains(name);

	public void AddCommandsFilter(ICommandTarget filter) => filters.Add(filter);

	public void RegisterCommandHandlers(string name, string group, CommandHandler execute, CommandHandler update)
	{
		if (!handlers.TryGetValue(Key(name, group), out var list))
			handlers[Key(name, group)] = list = new List<KeyValuePair<CommandHandler, CommandHandler>>();
		// Registering twice for one key adds a second pair rather than replacing the first.
		list.Add(new KeyValuePair<CommandHandler, CommandHandler>(execute, update));
	}

	/// <summary>
	/// A command that was placed on a bar but never added gets its name as text.
	/// </summary>
	public ICommand GetCommand(string name, string group)
	{
		if (!commands.TryGetValue(Key(name, group), out var command))
			commands[Key(name, group)] = command = new Command(name, group, name, name, -1, CommandBehaviour.None);
		return command;
	}

	public void UpdateCommand(ICommand command)
	{
		command.Enabled = (command.Behaviour & CommandBehaviour.DefaultDisabled) == 0;
		command.Visible = (command.Behaviour & CommandBehaviour.DefaultInvisible) == 0;
		// ToArray takes a snapshot, so the list can change while a filter is being asked. The
		// first filter that returns anything but Unknown decides the state and ends the update.
		foreach (var filter in filters.ToArray())
			if (filter.UpdateCommand(command, null) != CommandStatus.Unknown)
				return;
		if (handlers.TryGetValue(Key(command.Name, command.Group), out var list))
			foreach (var pair in list)
			{
				var status = CommandStatus.Unknown;
				// An update handler sets the status itself. A pair with only an execute handler
				// counts as an answer, so the command stays enabled.
				if (pair.Value != null)
					pair.Value(command, ref status, null);
				else if (pair.Key != null)
					status = CommandStatus.ExecuteSucceeded;
				if (status != CommandStatus.Unknown)
					return;
			}
		// Reached only when no filter and no handler answered, for example for a command with no
		// registered pairs.
		command.Enabled = false;
	}

	/// <summary>
	/// Runs the first handler of an enabled command; returns false when the command is disabled or
	/// no handler ran.
	/// </summary>
	public bool InvokeCommand(string name, string group, object parameter = null)
	{
		var command = GetCommand(name, group);
		foreach (var filter in filters.ToArray())
			if (filter.InvokeCommand(command, parameter) != CommandStatus.Unknown)
				return false;
		UpdateCommand(command);
		if (!command.Enabled || !handlers.TryGetValue(Key(name, group), out var list))
			return false;
		foreach (var pair in list)
		{
			if (pair.Key == null)
				continue;
			// The execute handler starts from ExecuteSucceeded and sets Unknown to pass the
			// command on to the next pair.
			var status = CommandStatus.ExecuteSucceeded;
			pair.Key(command, ref status, parameter);
			if (status != CommandStatus.Unknown)
				return true;
		}
		return false;
	}
}
