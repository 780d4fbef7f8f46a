using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Command that opens the project file given to it, as the program does with the file named on
	/// its command line.
	/// </summary>
	[TypeGuid("{9D09E965-6254-46fd-9C21-B27FD2E97B52}")]
	public class FileOpenCommand : ICommand
	{
		/// <summary>
		/// Declares the batch-usage of this command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[]
		{
			"file",
			"open"
		};

		public void AddedToUI()
		{ }

		public void RemovedFromUI()
		{ }

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public Guid Category
		{
			get { return FileCommandCategory.Guid; }
		}

		public string Description
		{
			get { return FileCommands.Properties.Resources.FileOpenDescription; }
		}

		public bool Enabled
		{
			get { return true; }
		}

		/// <summary>
		/// The arguments are the path of the project and, optionally, the guid of the converter or filter to open it with (empty: none); the
		/// current project is closed first.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			else if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
			else if (arguments.Length > 2)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 2);

			FileCommandHelper.OpenProject(arguments[0], false, arguments.Length > 1 ? new Guid(arguments[1]) : Guid.Empty);
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Name
		{
			get { return FileCommands.Properties.Resources.FileOpenName; }
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}
	}
}
