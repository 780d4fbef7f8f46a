// Stands in for the host framework's command manager: it creates the command with the guid among the plug-ins' [TypeGuid] classes and runs it in batch form, telling before and after.
using System;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
	public class HostCommandManager : ICommandManager12
	{
		public event EventHandler<CommandExecutingEventArgs> CommandExecuting;

		public event EventHandler<CommandExecutedEventArgs> CommandExecuted;

		public event EventHandler<CommandExceptionEventArgs> CommandRaisedException;

		public event EventHandler<QueryCommandEnabledEventArgs> QueryCommandEnabled;

		/// <summary>
		/// Asked by the host's menus and toolbars: a command is enabled unless a handler disables it.
		/// </summary>
		public bool IsCommandEnabled(Guid commandGuid)
		{
			QueryCommandEnabledEventArgs e = new QueryCommandEnabledEventArgs(commandGuid);
			QueryCommandEnabled?.Invoke(this, e);
			return !e.WillBeDisabled;
		}

		public void ExecuteCommand(Guid commandGuid, params string[] arguments)
		{
			ICommand command = ComponentManager.Singleton.CreateInstance(commandGuid) as ICommand;
			if (command == null)
				throw new ArgumentException("No command has the guid " + commandGuid.ToString("B"));
			CommandExecutingEventArgs executing = new CommandExecutingEventArgs(command, commandGuid, arguments);
			CommandExecuting?.Invoke(this, executing);
			if (executing.CancelReason != null)
				throw executing.CancelReason;
			try
			{
				command.ExecuteBatch(arguments);
			}
			catch (Exception ex)
			{
				CommandRaisedException?.Invoke(this, new CommandExceptionEventArgs(command, commandGuid, arguments, ex));
				throw;
			}
			CommandExecuted?.Invoke(this, new CommandExecutedEventArgs(command, commandGuid, arguments));
		}

		public void ExecuteStandardCommand(Guid commandGuid, bool bContextMenu)
		{
			ExecuteCommand(commandGuid, CreateStandardCommandBatchArguments(commandGuid, bContextMenu));
		}

		public void ExecuteListCommand(Guid commandGuid, int nIndex, bool bContextMenu)
		{
			ExecuteCommand(commandGuid, nIndex.ToString(CultureInfo.InvariantCulture));
		}

		public string[] CreateStandardCommandBatchArguments(Guid commandGuid, bool bContextMenu)
		{
			IStandardCommand command = ComponentManager.Singleton.TryCreateInstance(commandGuid) as IStandardCommand;
			return command != null ? command.CreateBatchArguments() : new string[0];
		}

		/// <summary>
		/// The commands of the category: one instance of each [TypeGuid] command class, created on the first call.
		/// </summary>
		public ICommand[] GetCommands(Guid categoryGuid)
		{
			return Commands.Where(c => c.Category == categoryGuid).ToArray();
		}

		/// <summary>
		/// All commands: one instance of each [TypeGuid] command class, created on the first call.
		/// </summary>
		public ICommand[] Commands
		{
			get
			{
				if (_commands == null)
					_commands = ComponentManager.Singleton.ComponentTypes.Where(t => typeof(ICommand).IsAssignableFrom(t))
						.Select(t => (ICommand)ComponentManager.Singleton.Instantiate(t)).ToArray();
				return _commands;
			}
		}

		/// <summary>
		/// The command whose batch tokens are the given ones (in any case), or null.
		/// </summary>
		public ICommand GetBatchCommand(string[] tokens)
		{
			return Commands.FirstOrDefault(c => c.BatchCommand != null && c.BatchCommand.SequenceEqual(tokens, StringComparer.OrdinalIgnoreCase));
		}

		private ICommand[] _commands;

		/// <summary>
		/// The command with the guid among the plug-ins' [TypeGuid] classes, or null.
		/// </summary>
		public ICommand GetCommand(Guid commandGuid)
		{
			return ComponentManager.Singleton.TryCreateInstance(commandGuid) as ICommand;
		}

		public bool GetCommandEnabled(Guid commandGuid)
		{
			ICommand command = ComponentManager.Singleton.CreateInstance(commandGuid) as ICommand;
			return command != null && command.Enabled;
		}

		/// <summary>
		/// The stand-in has no user management: every command is permitted.
		/// </summary>
		public bool CheckPermission(Guid commandGuid, bool bPrompt)
		{
			return true;
		}
	}
}
