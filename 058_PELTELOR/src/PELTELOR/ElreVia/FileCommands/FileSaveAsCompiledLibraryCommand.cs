/*
 * Exports the primary project as a compiled library. CreateBatchArguments asks for a target file
 * through a save dialog whose extension comes from the compiled library creator. ExecuteBatch
 * takes that single path, offers to save unsaved changes, then builds a creation profile and an
 * optional RSA signing key and hands them to the managed library manager. The creation profile
 * copies the version constraints of the project's profile, or of the environment profile as a
 * fallback, and pins ten fixed component GUIDs to the compiler version in use. Exceptions whose
 * type name contains ManagedLibrary are reported and open the project information command; others
 * propagate.
 */
using System;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Windows.Forms;
using System.Security.Cryptography;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using OnlineHelp = PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FileCommands
{
	[TypeGuid("{82D40622-DCC1-414c-ADE2-2068C2C1808A}")]
	[OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_save_project_as_compiled_library.htm")]
	[OnlineHelp.AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/save_project_as_compiled_library.htm")]
	public class FileSaveAsCompiledLibraryCommand : IStandardCommand
	{
		/// <summary>
		/// Declares the batch-usage of this command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[]
		{
			"file",
			"saveascompiledlibrary"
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
			get { return FileCommands.Properties.Resources.FileSaveAsCompiledLibraryDescription; }
		}

		/// <summary>
		/// <see cref="ICommand.Enabled"/>
		/// </summary>
		public bool Enabled
		{
			get { return true; }
		}

		/// <summary>
		/// Builds a new profile instead of changing the source one. Each entry of the compatibility
		/// profile is copied first, then the ten GUID fields below receive an
		/// ExactVersionConstraint on the compiler version, set after the copy loop.
		/// </summary>
		private static Profile CreateCompiledLibProfile()
		{
			Profile generalCompilerVersionProfile = GetCompiledLibraryCompatibilityVersionProfile();
			Profile compiledLibraryCreationProfile = new Profile();
			Guid[] componentGuids = generalCompilerVersionProfile.GetEntries();
			foreach (Guid componentGuid in componentGuids)
				compiledLibraryCreationProfile.SetVersionConstraint(componentGuid,
					generalCompilerVersionProfile.GetVersionConstraint(componentGuid));

			Version compiler = APEnvironment.CompilerVersionMgr.CompilerVersionToUse();
			compiledLibraryCreationProfile.SetVersionConstraint(LMMASSEMBLYGUID,
				new ExactVersionConstraint(compiler));
			compiledLibraryCreationProfile.SetVersionConstraint(C16XASSEMBLYGUID,
				new ExactVersionConstraint(compiler));
			compiledLibraryCreationProfile.SetVersionConstraint(X86ASSEMBLYGUID,
				new ExactVersionConstraint(compiler));
			compiledLibraryCreationProfile.SetVersionConstraint(BLACKFINASSEMBLYGUID,
				new ExactVersionConstraint(compiler));
			compiledLibraryCreationProfile.SetVersionConstraint(MIPSASSEMBLYGUID,
				new ExactVersionConstraint(compiler));
			compiledLibraryCreationProfile.SetVersionConstraint(NIOSASSEMBLYGUID,
				new ExactVersionConstraint(compiler));
			compiledLibraryCreationProfile.SetVersionConstraint(PPCASSEMBLYGUID,
				new ExactVersionConstraint(compiler));
			compiledLibraryCreationProfile.SetVersionConstraint(SHASSEMBLYGUID,
				new ExactVersionConstraint(compiler));
			compiledLibraryCreationProfile.SetVersionConstraint(TRICOREASSEMBLYGUID,
				new ExactVersionConstraint(compiler));
			compiledLibraryCreationProfile.SetVersionConstraint(RISCASSEMBLYGUID,
				new ExactVersionConstraint(compiler));

			return compiledLibraryCreationProfile;
		}

		/// <summary>
		///  gets the compiled Library Compatibility Version profile 
		///  from the <see cref="IProfileService" />
		///  profile must have exactly One compile lib version profile
		/// if profile not exist, return the general profile <see cref="APEnvironment.Profile" />
		/// </summary>
		private static Profile GetCompiledLibraryCompatibilityVersionProfile()
		{
			string stProfileName;
			Profile compiledLibVersionProfile;
			// Expects a primary project, since PrimaryProject is read without a null check. The
			// project's profile is used when GetProfile returns true; otherwise the
			// environment-wide profile is.
			if (APEnvironment.Engine.Projects.PrimaryProject.GetProfile(
		out compiledLibVersionProfile, out stProfileName))
			{
				return compiledLibVersionProfile;
			}
			return APEnvironment.Profile;
		}


		/// <summary>
		/// <see cref="ICommand.ExecuteBatch"/>
		/// </summary>
		/// <exception cref="ArgumentException">Expects one argument.</exception>
		/// <exception cref="BatchTooManyArgumentsException ">Accepts only one argument.</exception>
		public void ExecuteBatch(string[] arguments)
		{
			// Requires exactly one argument, the target file path; the too-many check runs before
			// the too-few check.
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			else if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
			else if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);

			//save project if dirty ?
			if (APEnvironment.Engine.Projects.PrimaryProject.Dirty)
			{
				// Yes saves and then continues even if the save fails; No continues with unsaved
				// changes; Cancel and any other result end the command before anything is
				// exported.
				switch (APEnvironment.MessageService.Prompt(
						FileCommands.Properties.Resources.ProjectUnsavedChanges2,
						PromptChoice.YESNOCANCEL, PromptResult.Yes, "ProjectUnsavedChanges2"))
				{
					case PromptResult.Yes:
						if (FileCommandHelper.SaveProject())
						{
							IProject project = APEnvironment.Engine.Projects.PrimaryProject;
							// ExplicitlySaved is set only after a successful save on an IProject5
							// project.
							if (project is IProject5)
								((IProject5)project).ExplicitlySaved = true;
						}
						break;
					case PromptResult.Cancel:
						return;
					case PromptResult.No:
						break;
					default:
						return;
				}
			}
			//primary profile is used to merge into the creation profile
			try
			{
				// A null key is passed on when there is no project or info object, signing is
				// inactive, no key file is set, or the library uses the new signing format.
				RSA strongNameKey = GetStrongName();
				Profile compiledLibCreationProfile = CreateCompiledLibProfile();
				APEnvironment.ManagedLibraryMgr.SavePrimaryProjectAsCompiledLibrary(arguments[0], compiledLibCreationProfile, null, strongNameKey);

			}
			catch (Exception ex)
			{
				// Exceptions are sorted by type name. Any type whose name contains ManagedLibrary
				// is shown to the user and followed by the project information command; all others
				// are rethrown unchanged.
				if (ex.GetType().Name.Contains("ManagedLibrary"))
				{
					APEnvironment.MessageService.Error(ex.Message, "FileSaveAsCompiledLibraryError", ex);
					try
					{
						// Runs only when the command manager implements ICommandManager2. Any
						// exception from that command is swallowed, so the error already shown
						// stays the one reported.
						if (APEnvironment.Engine.CommandManager is ICommandManager2)
							((ICommandManager2)(APEnvironment.Engine.CommandManager)).ExecuteCommand(
							FileCommandHelper.GUID_PROJECTINFOCOMMAND);
					}
					catch { }
				}
				else
					throw;

			}

		}

		#region Licence & [CompiledLibLocation] Version

		/// <summary>
		/// Fixed component GUIDs that CreateCompiledLibProfile pins to the exact compiler version.
		/// </summary>
		private static Guid LMMASSEMBLYGUID
			= new Guid("{F0B1693D-58CA-4ef3-A79F-D3CB923FF030}");
		private static Guid C16XASSEMBLYGUID
			= new Guid("{6516B443-CDAB-41f6-A35B-633734078C06}");
		private static Guid X86ASSEMBLYGUID
			= new Guid("{4D549ABE-432F-4f5a-9A63-C999E08184B1}");
		private static Guid BLACKFINASSEMBLYGUID
			= new Guid("{99AFA4AB-EEFE-427c-B853-2FC30C05A9A2}");
		private static Guid MIPSASSEMBLYGUID
			= new Guid("{1EEBE15A-C061-462c-807F-A9F1BF59A58E}");
		private static Guid NIOSASSEMBLYGUID
			= new Guid("{969AB52C-C00E-4e99-B69D-7BD77CFDFB3F}");
		private static Guid PPCASSEMBLYGUID
			= new Guid("{98B642A9-90AF-4563-9358-5F007CE19839}");
		private static Guid SHASSEMBLYGUID
			= new Guid("{E2A16D6C-20E0-44d4-AD31-22ADA0A08240}");
		private static Guid TRICOREASSEMBLYGUID
			= new Guid("{E3A5A72B-4AFA-472c-85D7-CCBBB0F526BA}");
		private static Guid RISCASSEMBLYGUID
			= new Guid("{07BE82CD-3680-4bcb-A957-5E99570843D7}");


		#endregion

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
			get { return FileCommands.Properties.Resources.FileSaveAsCompiledLibraryName; }
		}

		/// <summary>
		/// <see cref="ICommand.SmallIcon"/>
		/// </summary>
		/// <returns><see langword="null"></see> if the Command shouldn't appear in menus and toolbars.</returns>
		public Icon SmallIcon
		{
			get
			{
				return null;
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
			// Shown only outside context menus, for a primary project whose path ends in .library
			// in any letter case (Util.LIBRARY passes), and only when simplified library handling
			// is off.
			return (!bContextMenu && (APEnvironment.Engine.Projects.PrimaryProject != null))
				&& (APEnvironment.Engine.Projects.PrimaryProject.Path != null)
				&& (Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path) != null)
				&& (Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path).ToLowerInvariant() == ".library")
				&& !FileCommandHelper.SimplifiedLibraryHandling;
		}

		/// <summary>
		/// <see cref="ICommand.CreateBatchArguments"/>
		/// </summary>
		public string[] CreateBatchArguments()
		{
			// Expects an open primary project. The dialog starts in the project's folder with the
			// project name minus its extension; for C:\Work\Util.library it opens in C:\Work with
			// Util prefilled and the creator's extension as default.
			string projectFileName = APEnvironment.Engine.Projects.PrimaryProject.Path;
			string extension = APEnvironment.CompiledLibraryCreator.GetCompiledLibraryFileExtension(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			SaveFileDialog dlgSave = new SaveFileDialog()
			{
				DefaultExt = extension,
				Filter = string.Format(FileCommands.Properties.Resources.FileSaveAsCompiledLibraryFilter, extension),
				Title = FileCommands.Properties.Resources.FileSaveAsCompiledLibraryTitle,
				FileName = Path.GetFileNameWithoutExtension(projectFileName),
				InitialDirectory = Path.GetDirectoryName(projectFileName)
			};
			// Only OK yields the one-element array that ExecuteBatch requires; any other result
			// returns null.
			if (dlgSave.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				return new string[] { dlgSave.FileName };
			else
				return null;
		}
		/// <summary>
		/// Gets the rsa strong name key to compiled the library
		/// Gets the key only if it is activ and if the library is signed in old format
		/// If the library is signed in new format then only the assembly(defintion) is compiled 
		/// and not as Library
		/// </summary>
		private static RSA GetStrongName()
		{
			// Returns null at the first of these: no primary project, new-format signing reported
			// by the compiled library creator, no project information object, or signing not
			// activated.
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
				return null;
			if (APEnvironment.CompiledLibraryCreator.IsSignedCompiledLibraryInNewFormat(project.Handle))
				return null;

			IProjectInfoObject info = FileCommandHelper.GetProjectInfoObject(project);
			if (info == null)
				return null;
			object objActivateSigning = info.GetValue("ActivateSigning");

			object objPrivateKeyFile = info.GetValue("PrivateKeyFile");
			// ActivateSigning must be a boxed true and PrivateKeyFile a string; a missing value or
			// any other type returns null.
			if (objActivateSigning != null && objActivateSigning is bool && ((bool)objActivateSigning)
				&& objPrivateKeyFile != null && objPrivateKeyFile is string)
			{
				string stPrivateKeyFile = (string)objPrivateKeyFile;
				// A relative key path is resolved against the project's folder: keys\lib.snk for a
				// project at C:\Work\Util.library becomes C:\Work\keys\lib.snk.
				if (!Path.IsPathRooted(stPrivateKeyFile))
				{
					string stProjectDir = Path.GetDirectoryName(project.Path);
					stPrivateKeyFile = Path.Combine(stProjectDir, stPrivateKeyFile);
				}
				return APEnvironment.ManagedLibraryMgr.LoadStrongNameFile(stPrivateKeyFile);
			}
			return null;
		}
	}
}
