/*
 * Saves the primary project under a new path, optionally with a chosen profile.
 * CreateBatchArguments asks for a file name and profile name through a save dialog and checks the
 * name against naming conventions. When the environment profile has extensions, it also lets the
 * user resolve object types the chosen profile cannot serialize. ExecuteBatch takes those one to
 * three arguments, resolves the profile, offers to lift a production-release write protection and
 * saves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using System.Linq;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using OnlineHelp = PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FileCommands
{
	[TypeGuid("{6D0D9CC5-67A2-46fd-9D29-FDFA326321E5}")]
	[OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_save_project_as.htm")]
	[OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/Save_Project_As.htm")]
	[OnlineHelp.AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Save_Project_As...htm")]
	public class FileSaveAsCommand : IStandardCommand
	{
		/// <summary>
		/// Declares the batch-usage of this command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[]
		{ 
			"file", 
			"saveas" 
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
			get { return FileCommands.Properties.Resources.FileSaveAsDescription; }
		}

		/// <summary>
		/// <see cref="ICommand.Enabled"/>
		/// </summary>
		public bool Enabled
		{
			get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
		}

		/// <summary>
		/// <see cref="ICommand.ExecuteBatch"/>
		/// </summary>
		/// <exception cref="ArgumentException">Expects at least one argument.</exception>
		/// <exception cref="BatchTooManyArgumentsException ">Accepts only three arguments.</exception>
		public void ExecuteBatch(string[] arguments)
		{
			// Accepts one to three arguments: the target file path, an optional profile name or
			// profile file path, and an optional profile file path used only when every lookup by
			// the second argument fails.
			if(arguments == null)
				throw new ArgumentNullException("arguments");
			else if(arguments.Length < 1)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
			else if(arguments.Length > 3)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 3);

			string stFileName = arguments[0];
			string stProfilePath = null;

			Profile profile;
			string stProfileNameOrPath;
			if(arguments.Length >= 2)
			{
				stProfileNameOrPath = arguments[1];
				// The second argument is first treated as a profile file path; it is passed by
				// ref, so the call can change the variable.
				profile = new Profile().FromFile(stProfileNameOrPath, ref stProfileNameOrPath);
				if (profile == null)
				{
					// Restores the raw argument, because the ref call above can have changed it,
					// before looking it up by name.
					stProfileNameOrPath = arguments[1];
					try
					{
						// The name lookups fall through in order, each tried only when the
						// previous one throws: installed profiles, informational profiles, then
						// the custom informational profile service.
						profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileNameOrPath);
					}
					catch
					{
						try
						{
							profile = ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfileNameOrPath);
						}
						catch
						{
							try
							{
								profile = FileCommandHelper.CustomInformationalProfileService.GetProfile(
								stProfileNameOrPath);
							}
							catch
							{
								// When all three lookups throw and a third argument exists, the
								// profile is loaded from that file and its path is kept for
								// deletion after saving; with two arguments, profile stays null.
								if (arguments.Length >= 3)
								{
									stProfilePath = arguments[2];
									profile = Profile.FromFile(stProfilePath);
								}
							}
						}
					}
				}
			}
			else
			{
				// With a single argument, both the profile and its name are passed to
				// SaveProjectAs as null.
				stProfileNameOrPath = null;
				profile = null;
			}

			//remove write protection flag from project
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject is IProject6)
			{
				ProjectWriteProtectionMode writeProtectionMode = ((IProject6)primaryProject).GetWriteProtectionMode();
				// Tests the ProductionRelease bit alone, so other protection flags set alongside
				// it do not stop the prompt.
				if ((writeProtectionMode & ProjectWriteProtectionMode.ProductionRelease)
					== ProjectWriteProtectionMode.ProductionRelease)
				{
					// The prompt defaults to No; any answer other than Yes ends the command before
					// anything is saved.
					if (APEnvironment.MessageService.Prompt(
						FileCommands.Properties.Resources.PromptRemoveReleasedFlag,
						PromptChoice.YESNO, PromptResult.No, "PromptRemoveReleasedFlag")
						== PromptResult.Yes)
					{
						try
						{
							((IProject6)primaryProject).MakeWriteable(ProjectWriteProtectionMode.ProductionRelease);
							writeProtectionMode = ((IProject6)primaryProject).GetWriteProtectionMode();
						}
						catch (Exception exMakeWriteable)
						{
							// A failed removal of the flag is reported and ends the command
							// without saving.
							APEnvironment.MessageService.Error(
								string.Format(FileCommands.Properties.Resources.RemoveReleasedFlagFailed, exMakeWriteable.Message),
								"RemoveReleasedFlagFailed", exMakeWriteable);
							return;
						}
					}
					else
					{
						return;
					}
				}
			}

			
			bool fileWasSaved = FileCommandHelper.SaveProjectAs(arguments[0], profile, stProfileNameOrPath);
			// ExplicitlySaved is set only when the save reported success and the project
			// implements IProject5.
			if (primaryProject is IProject5 && fileWasSaved)
			{
				((IProject5)primaryProject).ExplicitlySaved = true;
			}
			
			// stProfilePath is set only in the third-argument fallback; that file is deleted after
			// the save attempt whether or not it succeeded, and deletion errors are ignored.
			if (!string.IsNullOrEmpty(stProfilePath))
			{
				try
				{
					AuthFile.Delete(stProfilePath);
				}
				catch
				{
				}
			}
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
			get { return FileCommands.Properties.Resources.FileSaveAsName; }
		}

		/// <summary>
		/// <see cref="ICommand.SmallIcon"/>
		/// </summary>
		/// <returns><see langword="null"></see> if the Command shouldn't appear in context menu.</returns>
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
			return !bContextMenu;
		}

		/// <summary>
		/// Returns null instead of throwing when the name is not an informational profile, which
		/// makes CreateBatchArguments skip the missing-type check.
		/// </summary>
		private Profile GetInformationalProfile(string stProfile)
		{
			try
			{
				return ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfile);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// <see cref="ICommand.CreateBatchArguments"/>
		/// </summary>
		public string[] CreateBatchArguments()
		{
			string stTitle = FileCommands.Properties.Resources.FileSaveTitle;
			string stFileName = APEnvironment.Engine.Projects.PrimaryProject.Path;
			string profileName;
			// A false result from the dialog, such as a cancel, makes the method return null.
			if(FileCommandHelper.DisplayStandardSaveFileAsDialog(stTitle, ref stFileName, out profileName))
			{
				string message = FileCommandHelper.AssertNamingConventions(
					Path.GetDirectoryName(stFileName),
					Path.GetFileName(stFileName));
				if(string.IsNullOrEmpty(message))
				{
					Profile profile = GetInformationalProfile(profileName);

					// The missing-type check runs only when the environment profile has extensions
					// and the chosen name resolves to an informational profile.
					if (APEnvironment.Profile.HasExtensions() && (profile != null))
					{
						IProject project = APEnvironment.Engine.Projects.PrimaryProject;
						if (project != null)
						{
							IEnumerable<Guid> missingObjectGuids = APEnvironment.ObjectMgr.GetUnserializableTypes(project.Handle, profile);

							IProfileExtensionService2 profileExtensionService = APEnvironment.CreateProfileExtensionService();
							if (missingObjectGuids != null && missingObjectGuids.Any() && profileExtensionService != null)
							{
								// Entries whose owning package is Guid.Empty are dropped, so the
								// dialog appears only for types with a known package.
								IEnumerable<MissingTypeInformation2> missingTypeInformations = profileExtensionService
									.GetMissingTypeInformation(missingObjectGuids)
									.Where(p => p.OwningPackageId != Guid.Empty); // handle unknown packages see ProfileExtensionService (search for missing sample)
								if (missingTypeInformations.Any())
								{
									IProfileExtensionDialog2 profileExtensionDialog = APEnvironment.CreateProfileExtensionDialog();
									profileExtensionDialog.Initalize(profile, profileName, missingTypeInformations);

									profileExtensionDialog.Execute();
									// IgnoreMissingTypes returns three arguments with an empty
									// second one, so ExecuteBatch falls back to ProfileToUse as a
									// profile file once the lookups by the empty name throw.
									// Continue only swaps the profile name, Cancel aborts, and any
									// other result keeps the original name.
									if (profileExtensionDialog.Result == ProfileExtensionResult.IgnoreMissingTypes)
									{
										return new string[] { stFileName, string.Empty, profileExtensionDialog.ProfileToUse };
									}
									else if (profileExtensionDialog.Result == ProfileExtensionResult.Continue)
									{
										profileName = profileExtensionDialog.ProfileToUse;
									}
									else if (profileExtensionDialog.Result == ProfileExtensionResult.Cancel)
									{
										return null;
									}
								}
							}
						}
					}



					// The chosen path and profile name, which ExecuteBatch resolves first as a
					// file and then by name.
					return new string[] { stFileName, profileName};
				}
				else
				{
					APEnvironment.MessageService.Error(message, "AssertNamingConventions");
					// Recurses to reopen the dialog until a valid name is chosen or the user
					// cancels.
					return CreateBatchArguments();
				}
			}
			else
				return null;
		}
	}
}
