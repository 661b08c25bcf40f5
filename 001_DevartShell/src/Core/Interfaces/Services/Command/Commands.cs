namespace Devart.Shell.Core.Interfaces.Services.Command;

/// <summary>
/// A command known to the shell by its name and group; its state is set again on each update pass.
/// </summary>
public interface ICommand
{
	string Name { get; }
	string Group { get; }
	string Text { get; set; }
	string ToolTip { get; }
	int ImageId { get; }
	CommandBehaviour Behaviour { get; }
	bool Enabled { get; set; }
	bool Visible { get; set; }
	bool Checked { get; set; }
}

/// <summary>
/// Unknown means that a target did not handle the command, so the next target decides.
/// </summary>
public enum CommandStatus
{
	Unknown,
	ExecuteSucceeded
}

public interface ICommandTarget
{
	CommandStatus InvokeCommand(ICommand command, object instance);

	CommandStatus UpdateCommand(ICommand command, object instance);
}

public delegate void CommandHandler(ICommand command, ref CommandStatus status, object parameter);

public interface ICommandHandlerRegistrator
{
	void RegisterCommandHandlers(string name, string group, CommandHandler execute, CommandHandler update);
}

public interface ICommandService
{
	/// <summary>
	/// Filters are asked before the handlers, in the order they were added.
	/// </summary>
	void AddCommandsFilter(ICommandTarget filter);

	ICommand GetCommand(string name, string group);

	void UpdateCommand(ICommand command);

	bool InvokeCommand(string name, string group, object parameter = null);
}
