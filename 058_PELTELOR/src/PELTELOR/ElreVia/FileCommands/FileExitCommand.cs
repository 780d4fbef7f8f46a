using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using OnlineHelp = PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Command that ends the application from the menu or from a batch script.
	/// </summary>
	[TypeGuid("{CAA0EF1F-6563-49ae-B0E0-80095FB233EF}")]
	[OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_exit.htm")]
	[OnlineHelp.AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Exit.htm")]
	public class FileExitCommand : IStandardCommand
	{
		/// <summary>
		/// Declares the batch-usage of this command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[]
		{ 
			"file", 
			"exit" 
		};
		
		/// <summary>
		/// <see cref="ICommand.AddedToUI"/>
		/// </summary>
		public void AddedToUI()
		{ }

		/// <summary>
		/// <see cref="ICommand.RemovedFromUI"/>
		/// </summary>
		public void RemovedFromUI()
		{ }

		/// <summary>
		/// <see cref="ICommand.BatchCommand"/>
		/// </summary>
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// <see cref="ICommand.Category"/>
		/// </summary>
		public Guid Category
		{
			get { return FileCommandCategory.Guid; }
		}

		/// <summary>
		/// <see cref="ICommand.Description"/>
		/// </summary>
		public string Description
		{
			get { return FileCommands.Properties.Resources.FileExitDescription; }
		}

		/// <summary>
		/// <see cref="ICommand.Enabled"/>
		/// </summary>
		public bool Enabled
		{
			get { return true; }
		}

		/// <summary>
		/// <see cref="ICommand.ExecuteBatch"/>
		/// </summary>
		/// <exception cref="ArgumentException">No arguments are allowed.</exception>
		/// <exception cref="BatchTooManyArgumentsException ">No arguments are allowed.</exception>
		public void ExecuteBatch(string[] arguments)
		{
			// Any argument is refused, because the command takes none.
			if(arguments == null)
				throw new ArgumentNullException("arguments");
			else if(arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			// With a frame, closing the main form lets the normal shutdown path run, including any
			// save prompts the form raises. Without a frame, as in a run with no window, the
			// process ends at once with exit code 0.
			if(APEnvironment.Engine.Frame != null)
				APEnvironment.FrameForm.Close();
			else
				System.Environment.Exit(0);
		}

		
		/// <summary>
		/// <see cref="ICommand.LargeIcon"/>
		/// </summary>
		/// <returns><see langword="null"></see> if the Command shouldn't appear in context menu.</returns>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// <see cref="ICommand.Name"/>
		/// </summary>
		public string Name
		{
			get { return FileCommands.Properties.Resources.FileExitName; }
		}

		/// <summary>
		/// <see cref="ICommand.SmallIcon"/>
		/// </summary>
		/// <returns><see langword="null"></see> if the Command shouldn't appear in menus and toolbars.</returns>
		public Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// <see cref="ICommand.ToolTipText"/>
		/// </summary>
		public string ToolTipText
		{
			get { return Name; }
		}

		/// <summary>
		/// <see cref="ICommand.IsVisible"/>
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			// Shown in menus but never in context menus.
			return !bContextMenu;
		}

		/// <summary>
		/// <see cref="ICommand.CreateBatchArguments"/>
		/// </summary>
		/// <returns>No arguments is supported.</returns>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}
	}
}
