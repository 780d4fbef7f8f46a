using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.LibManObject;
using OnlineHelp = PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Command that saves the primary project when it is writable and then installs the project
	/// file into the first library repository; offered only for projects whose path ends in
	/// ".library".
	/// </summary>
	[TypeGuid("{AA561B90-E851-48a8-9FED-BC7669C5E1D3}")]
	[OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_save_project_and_save_into_library_repository.htm")]
	[OnlineHelp.AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Save_Project_And_Save_Into_Library_Repository.htm")]
	public class FileSaveAndInstallCommand : IStandardCommand
	{
		/// <summary>
		/// Declares the batch-usage of this command.
		///</summary>
		private static readonly string[] BATCH_COMMAND = new string[]
		{
			"file",
			"saveandinstall"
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
			get { return FileCommands.Properties.Resources.FileSaveAndInstallDescription; }
		}

		/// <summary>
		/// <see cref="ICommand.Enabled"/>
		/// </summary>
		public bool Enabled
		{
			get
			{
				// Enabled when a project is open and either it is not write-protected or it has no
				// unsaved changes, so installing a write-protected project never drops pending
				// edits silently.
				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;

				if(primaryProject == null)
					return false;
				else if(primaryProject is IProject6)
					return(((IProject6)primaryProject).GetWriteProtectionMode() == ProjectWriteProtectionMode.None)
						|| !primaryProject.Dirty;
				else
					return true;
			}
		}

		/// <summary>
		/// <see cref="ICommand.ExecuteBatch"/>
		/// </summary>
		/// <exception cref="ArgumentException">No arguments are allowed.</exception>
		/// <exception cref="BatchTooManyArgumentsException ">No arguments are allowed.</exception>
		public void ExecuteBatch(string[] arguments)
		{
			if(arguments == null)
				throw new ArgumentNullException("arguments");
			else if(arguments.Length > 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			// A primary project that is not IProject6 makes the batch run a no-op, because the
			// write-protection check below needs IProject6.
			IProject6 project6 = APEnvironment.Engine.Projects.PrimaryProject
				as IProject6;

			if(project6 == null)
				return;

			// A write-protected project is not saved, but the last saved file on disk is still
			// installed.
			if(project6.GetWriteProtectionMode() == ProjectWriteProtectionMode.None)
			{
				// ExplicitlySaved is set only when the save reports success.
				if(FileCommandHelper.SaveProject())
					project6.ExplicitlySaved = true;
			}

			// Repository index 0 is the active repository the library is installed into.
			var activeRepository = APEnvironment.ManagedLibraryMgr.GetRepository(0);
			// The project path is installed, so this relies on the save above having written
			// current content to that file.
			APEnvironment.ManagedLibraryMgr.InstallLibrary(activeRepository, project6.Path, true);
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
			get { return FileCommands.Properties.Resources.FileSaveAndInstallName; }
		}

		/// <summary>
		/// <see cref="ICommand.SmallIcon"/>
		/// </summary>
		/// <returns><see langword="null"></see> if the Command shouldn't appear in menus and toolbars.</returns>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.FileCommands.Resources.FileSaveAndInstall.ico");
			}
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
			// Path.GetExtension returns null only for a null path; the null check guards
			// ToLowerInvariant, and the comparison ignores case, so ".LIBRARY" also matches.
			return (!bContextMenu && (APEnvironment.Engine.Projects.PrimaryProject != null))
				&& (APEnvironment.Engine.Projects.PrimaryProject.Path != null)
				&& (Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path) != null)
				&& (Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path).ToLowerInvariant() == ".library");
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
