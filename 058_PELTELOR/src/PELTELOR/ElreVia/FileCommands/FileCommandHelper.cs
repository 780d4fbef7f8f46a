using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.WorkspaceObject;
using PELTELOR.ElreVia.FileCommands.Properties;

namespace PELTELOR.ElreVia.FileCommands
{
	abstract class FileCommandHelper
	{
		#region Constants

		public static readonly string CMDLINE_OPTION_PROJECT = "project";
		public static readonly string CMDLINE_OPTION_PROJECTARCHIVE = "projectarchive";
		static readonly Guid GUID_OBJECTMANAGERPLUGIN = new Guid("{56184F7C-712C-49ca-B23C-CB85F35E8C54}");
		static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
		internal static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

		// Command GUIDs
		public static readonly Guid GUID_EXTRACTARCHIVECOMMAND = new Guid("{82CFEC92-88B8-4c43-803D-839D2905E589}");
		public static readonly Guid GUID_FILESAVEASCOMMAND = new Guid("{6D0D9CC5-67A2-46fd-9D29-FDFA326321E5}");
		public static readonly Guid GUID_PROJECTINFOCOMMAND = new Guid("{4581A3AE-8888-4afa-8C65-4DB81CB66597}");
		private static readonly Version V3_3_0_0 = new Version("3.3.0.0");

		#endregion

		#region Internal Fields/Properties

		/// <summary>
		/// The service is created on first use of CustomInformationalProfileService, not when the
		/// class is loaded. Lazy&lt;T&gt; defaults to thread-safe creation, so it is created only
		/// once.
		/// </summary>
		private static Lazy<ICustomInformationalProfileService> cips = new Lazy<ICustomInformationalProfileService>(() => APEnvironment.CreateCustomInformationalProfileService());

		public static ICustomInformationalProfileService CustomInformationalProfileService
		{
			get { return cips.Value; }
		}
		#endregion

		/// <summary>
		/// Initializes the <see cref="FileCommandHelper"/> class.
		/// </summary>
		static FileCommandHelper()
		{
			// event handling
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
			// The concurrent-use query is only offered by IProjects5, so older project collections
			// get no prompt from this class.
			if (APEnvironment.Engine.Projects is IProjects5)
				((IProjects5)APEnvironment.Engine.Projects).QueryProjectConcurrentlyUsed += new System.EventHandler<QueryProjectConcurrentlyUsedEventArgs>(OnQueryProjectConcurrentlyUsed);
			APEnvironment.LanguageModelMgr.BeforeCompile += new PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler(OnBeforeCompile);
			APEnvironment.OnlineMgr.BeforeApplicationDownload += new BeforeApplicationDownloadEventHandler(OnBeforeApplicationDownload);

			ILoginService2 loginServ = APEnvironment.CreateLoginServiceWrapper();
			loginServ.CompoundLoginStarted += new CompoundLoginStartedHandler(CompoundLoginStarted);
			loginServ.CompoundLoginAborted += new CompoundLoginAbortedHandler(CompoundLoginAborted);
			loginServ.CompoundLoginFinished += new CompoundLoginFinishedHandler(CompoundLoginFinished);
		}

		/// <summary>
		/// This flag is true between CompoundLoginStarted and either CompoundLoginAborted or
		/// CompoundLoginFinished. It is only read through InCompoundLogin.
		/// </summary>
		static bool _bInCompoundLogin = false;
		static void CompoundLoginStarted(object sender, LoginServiceEventArgs e)
		{
			_bInCompoundLogin = true;
		}

		static void CompoundLoginAborted(object sender, LoginServiceEventArgs e)
		{
			_bInCompoundLogin = false;
		}

		static void CompoundLoginFinished(object sender, LoginServiceEventArgs e)
		{
			_bInCompoundLogin = false;
		}

		public static bool InCompoundLogin 
		{
			get { return _bInCompoundLogin; }
		}

		#region Create, open, close, and save

		/// <summary>
		/// Creates a new project.
		/// </summary>
		/// <param name="stTemplate">the name of the project template to use or <c>null</c> to create a new project with a standard structure</param>
		/// <param name="stProjectName">the name of the new project</param>
		/// <param name="stProjectLocation">the path of the new project's parent directory</param>
		/// <param name="versionUpdateFlags">The VersionUpdateFlags to use (if needed).</param>
		/// <returns><c>true</c> if the new project has been sucessfully created, otherwise <c>false</c></returns>
		/// <remarks>Depending on the user's choice, <see cref="CloseProject"/> can fail.</remarks>
		/// <seealso cref="PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags"/> 
		public static bool NewProject(string stTemplate, string stProjectName, string stProjectLocation, VersionUpdateFlags? versionUpdateFlags)
		{
			// A null template is allowed and selects the standard structure. A null name or
			// location is not.
			if (null == stProjectName)
				throw new ArgumentNullException("stProjectName");
			if (null == stProjectLocation)
				throw new ArgumentNullException("stProjectLocation");

			// close the current project
			if (!CloseProject(true))
				return false;

			IProject project = null;
			bool success = false;
			try
			{
				if (null == stTemplate)
				{
					project = APEnvironment.Engine.Projects.CreateProject(
						stProjectLocation, 
						stProjectName,
						new Guid[] {
							ProjectAttributes.Primary,
							ProjectAttributes.ProvidesLanguageModel
						});
					Debug.Assert(project != null);
					// project.Path is the file the new project would be written to. If a file
					// already exists there, the user must confirm with Yes, or the attempt ends.
					// The finally block then closes the half-created project.
					if (AuthFile.Exists(project.Path))
					{
						string stText = Properties.Resources.ProjectAlreadyExists;
						PromptResult promptResult = APEnvironment.MessageService.Prompt(stText, PromptChoice.YesNo, PromptResult.No, "ProjectAlreadyExists");
						if (promptResult == PromptResult.No)
						{
							return false;
						}
					}
				}
				else
				{
					ProjectTemplate template = ProjectTemplate.CreateProjectTemplate(stTemplate);
					Debug.Assert(template != null);
					project = template.Execute(stProjectName, stProjectLocation);
					if (null == project)
						return false;
				}
				Debug.Assert(project != null);

				IVersionCompatibilityManager2 versionCompatibilityMgr = APEnvironment.VersionCompatibilityMgrOrNull;
				if (versionCompatibilityMgr != null)
				{
					if (versionUpdateFlags.HasValue)
					{
						// Caller-given flags always gain NoUpdateWorkspaceObject, whatever bits
						// were passed.
						versionUpdateFlags = versionUpdateFlags | VersionUpdateFlags.NoUpdateWorkspaceObject;
						versionCompatibilityMgr.SetVersionUpdateFlags(versionUpdateFlags.Value);
					}
					else
					{
						// This sets every bit in the low 16 except bit 0. The next line also
						// clears AddLibraryBinaries.
						const VersionUpdateFlags allFlagsButShowOptions = (VersionUpdateFlags)0xfffe;

						VersionUpdateFlags defaultFlags = allFlagsButShowOptions;
						defaultFlags &= ~VersionUpdateFlags.AddLibraryBinaries;

						versionCompatibilityMgr.SetVersionUpdateFlags(defaultFlags);
					}
				}

				// Workaround:
				// At this point the objectmanager and library manager plugin have registered their event handlers for the PrimaryProjectSwitched event.
				// However, those handlers are not yet called, because we are inside this event handler (in the call to projects.CreateProject).
				// Therefore the events PrimaryProjectChanging and PrimaryProjectChanged are not yet sent by the objectmanager,
				// and everything that depends on these events (e.g. GUI stuff) will collapse.
				//
				// => send the events here for those on the list.
				foreach (IProject p in APEnvironment.Engine.Projects.Projects)
					if (p.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
						APEnvironment.ObjectMgr.FinishLoadProject(p.Handle);
						
				// Default workspace settings.
				if (APEnvironment.ObjectMgr.ExistsObject(project.Handle, GUID_WORKSPACEOBJECT))
				{
					// The newest available compiler version is chosen by plain Version comparison.
					// If the list is empty, newestVersion stays null and null is passed on.
					Version newestVersion = null;
					foreach (Version version in APEnvironment.CompilerVersionMgr.AvailableCompilerVersionsOEMFilteredNotReplaced)
					{
						if (newestVersion == null || version > newestVersion)
							newestVersion = version;
					}
					APEnvironment.CompilerVersionMgr.SetCompilerVersion(newestVersion);
					foreach (INewProjectWorkspaceSetupProvider setupProvider in APEnvironment.CreateNewProjectWorkspaceSetupProviders())
					{
						setupProvider.PrepareWorkspaceObject(project.Handle);
					}
					
					IMetaObject workspaceMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(project.Handle, GUID_WORKSPACEOBJECT);
					// Get the options directly here, not via Options.Common.AssignOptionValues, because the
					// options of arbitrary other ObjectManagerPlugins will not exist here yet.
					MemoryStream memStream = new MemoryStream();
					// MemoryStream.ToArray still returns the written bytes after Close, so closing
					// before copying is allowed.
					APEnvironment.OptionStorage.Save(OptionRoot.InstalledOnCurrPC, memStream);
					memStream.Close();
					var wo = workspaceMetaObject.Object as IWorkspaceObject;
					Debug.Assert(wo != null);
					wo.OptionData = memStream.ToArray();
					// ClearLanguageModel runs only after the workspace object has been written
					// with its options.
					APEnvironment.ObjectMgr.SetObject(workspaceMetaObject, true, null);
					ClearLanguageModel();
				}

				// The backup and the save are done without profile or library-information checks.
				// The path is added to the pick list only when both succeed.
				if (CreateBackupFile(project.Path) && RawProjectSave(project, APEnvironment.Profile, APEnvironment.ProfileName, false, false))
				{
					OptionsHelper.PickList.Add(project.Path, false);
					success = true;
					// success is set before returning so that the finally block does not close the
					// project that was just saved.
					return true;
				}
			}
			catch (SilentOperationCancelledException)
			{
				return false;
			}
			catch (Exception e)
			{
				string stTextOfCallback = string.Format(Resources.CreateProjectFailed, e.Message);
				APEnvironment.MessageService.Error(stTextOfCallback, "CreateProjectFailed", e);
				return false;
			}
			finally
			{
				// Any failure, cancel or early return closes a project that was already created,
				// so no half-built primary project stays open.
				if (!success && project != null)
					project.Close();
			}
			return false;
		}

		internal static void ClearLanguageModel()
		{
			ICommandManager2 cmdMgr = APEnvironment.Engine.CommandManager as ICommandManager2;
			if (cmdMgr != null)
			{
				// Don't ask whether to stop debugging/simulation/online.
				cmdMgr.ExecuteCommand(APEnvironment.CleanAllCommandTypeGuid, new string[] { "--force" });
			}
			else
			{
				IStandardCommand clearLanguageModelCmd = APEnvironment.CreateCleanAllCommand();
				// If neither the command manager nor the command is available, the clean step is
				// skipped without a message.
				clearLanguageModelCmd?.ExecuteBatch(new string[] { "--force" });
			}
		}

		/// <summary>
		/// Opens a project with the specified path.
		/// </summary>
		/// <param name="stPath">the path of the file that should be opened</param>
		/// <param name="readOnly">Tells if the project should be opened in read-only mode or not</param>
		/// <param name="converterOrFilterGuid">the GUID of the project converter to use
		/// (of value Guid.Empty to use the default mechanism)</param>
		/// <returns><c>true</c> if the project has been opened successfully, otherwise <c>false</c></returns>
		public static bool OpenProject(string stPath, bool readOnly, Guid converterOrFilterGuid)
		{
			// close the current project
			if (!CloseProject(true))
				return false;

			try
			{
				IProject project = null;
				bool isTemporary = false;
				bool isNew = false;
				Guid[] attribs;
				if (readOnly)
					attribs = new Guid[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.ReadOnly };
				else
					attribs = new Guid[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel };
				if (converterOrFilterGuid == Guid.Empty)
				{
					// HandleAutoSaveFile returns null when the user cancels the recovery dialog.
					// It returns the .autosave path when the backup is chosen, and otherwise the
					// original path.
					string tpath = HandleAutoSaveFile(stPath);
					if (tpath != null)
					{
						project = APEnvironment.Engine.Projects.OpenProject(tpath, attribs);
						// Opening from the .autosave file counts as temporary. project.Path is
						// then set back to the real path, so the next save writes the real project
						// file.
						isTemporary = (tpath != stPath);
						Debug.Assert(project != null);
						project.Path = stPath;
						isNew = true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					IProjectConverterFactory factory = APEnvironment.ObjectMgr.ProjectConverterFactoryManager.GetFactory(converterOrFilterGuid);
					if (factory != null)
					{
						string tpath = stPath;
						// The converted file sits next to the source, with an extension chosen by
						// project type. Example: "C:\x\a.pro" becomes "C:\x\a.project" for a
						// project and "C:\x\a.library" for a library. Any other type gets
						// ".~project".
						if (factory.ProjectType == ProjectType.Project)
							tpath = Path.ChangeExtension(tpath, ".project");
						else if (factory.ProjectType == ProjectType.Library)
							tpath = Path.ChangeExtension(tpath, ".library");
						else
							tpath = Path.ChangeExtension(tpath, ".~project");
						project = APEnvironment.Engine.Projects.ImportProject(stPath, tpath, converterOrFilterGuid, attribs);
					}
					else
					{
						// Any failure inside an additional filter is swallowed and reported only
						// as false. Success is measured by whether a primary project exists
						// afterwards.
						try
						{
							IAdditionalFileOpenDialogFilter filter = APEnvironment.CreateAdditionalFileOpenDialogFilter(converterOrFilterGuid);
							filter.Open(stPath);
							project = APEnvironment.Engine.Projects.PrimaryProject;
							if (project == null)
								return false;
							if (readOnly && project is IProject6)
								((IProject6)project).SetReadOnlyAttribute();
						}
						catch (Exception)
						{
							return false;
						}

					}
				}
				Debug.Assert(project != null);

				// The project is marked dirty so that the recovered state is saved on close or
				// exit. Autosave itself does not need to save it.
				if (isTemporary)
				{
					// if the project was opened with the AutoSave file,
					// the "dirty bit" should be set so that the project is saved
					// when the user closes it or exits the ELREVIA program.
					// On the other hand the AutoSave timer doesn't have to save it.
					project.SetDirty();
				}
				// isNew is set only on the default open path. Projects opened through a converter
				// or a filter are not added to the pick list here.
				if (isNew)
					OptionsHelper.PickList.Add(stPath, readOnly);
				return true;
			}
			catch (CancelledByUserException ex)
			{
				// The cancel exception is rethrown so the command manager sees that the command
				// was cancelled.
				throw ex;		// need to rethrow this, so command manager knows it was cancelled
			}
			catch (Exception e)
			{
				// File-access and password errors go to the caller, which shows them. The other
				// known errors are reported here and give false.
				if (e is FileNotFoundException
					|| e is PathTooLongException
					|| e is DirectoryNotFoundException
					|| e is UnauthorizedAccessException
					|| e is NotSupportedException
					|| e is WrongEncryptionPasswordException
					|| e is IOException
					)
				{
					throw e;
				}
				else if (e is ProjectSaveException)
				{
					APEnvironment.MessageService.Error(e.Message, "ProjectSaveException");
					return false;
				}
				else if (e is DongleRequiredException)
				{
					DongleRequiredDialog dongleDialog = new DongleRequiredDialog();
					dongleDialog.Initialize(stPath, ((DongleRequiredException)e).DongleEncryption);
					dongleDialog.ShowDialog(APEnvironment.FrameForm);
					return false;
				}
				else if (e is PELTELOR.ElreVia.Core.Security.X509UsageException)
				{
					APEnvironment.MessageService.Error(Resources.OpenProjectFailedSimple + Environment.NewLine + e.Message, "OpenProjectFailed_X509UsageException");
					return false;
				}
				else if (e is ProjectConcurrentlyInUseException)
				{
					// Handled means a message was already shown for this case, so a second one is
					// not shown.
					if (!((ProjectConcurrentlyInUseException)e).Handled)
						APEnvironment.MessageService.Error(e.Message, "ProjectConcurrentlyInUse");
					return false;
				}
				else if (!(e is SilentOperationCancelledException))
				{
					APEnvironment.MessageService.Error(Resources.OpenProjectFailed2, "OpenProjectFailed");
					return false;
				}
			}

			return false;
		}

		private static string HandleAutoSaveFile(string stPath)
		{
			string tpath = GetAutoSaveFileName(stPath);
			// Recovery is offered only when an .autosave file exists and a main window is present.
			// Without a frame the original path is opened and the autosave file is ignored.
			if (AuthFile.Exists(tpath) && APEnvironment.Engine.Frame != null)
			{
				string fileName = Path.GetFileName(stPath);
				string directory = Path.GetDirectoryName(stPath);
				DateTime dateImportant = AuthFile.GetLastWriteTime(stPath);
				DateTime dateAutomatic = AuthFile.GetLastWriteTime(tpath);
				AutoSaveBackupDialog dialog = new AutoSaveBackupDialog();
				dialog.Initialize(fileName, directory, dateImportant, dateAutomatic);
				if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				{
					if (dialog.OpenBackup)
					{
						return tpath;
					}
					else
					{
						return stPath;
					}
				}
				else
				{
					return null;
				}
			}
			else
			{
				return stPath;
			}
		}

		private static string GetAutoSaveFileName(string stPath)
		{
			Debug.Assert(stPath != null);
			// Example: "C:\p\Machine.project" becomes "C:\p\Machine.autosave".
			return Path.ChangeExtension(stPath, ".autosave");
		}

		private static void RemoveAutoSaveFile(string stPath)
		{
			string tpath = GetAutoSaveFileName(stPath);
			AuthFile.Delete(tpath);
		}

		/// <summary>
		/// Converts a project of an old format.
		/// </summary>
		/// <param name="stPath">The path of the old project.</param>
		/// <param name="bEnable23Device">Tells whether it is allowed to detect an old V2.3 eCo Device.</param>
		/// <param name="bPrimary">Import as primary project.</param>
		/// <returns><c>null</c> if the project has not been successfully converted,
		/// else the converted project's file name.</returns>
		public static string ConvertOldProjectFormat(string stPath, bool bEnable23Device, bool bPrimary)
		{
			// show "convert old project" dialog
			ConvertDialog dialog = new ConvertDialog();
			// bEnable23Device is passed to the dialog unchanged. Only the dialog decides what it
			// permits.
			dialog.Initialize(stPath, bEnable23Device);
			if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
			{
				if (dialog.Convert)
				{
					IProjectConverterFactory factory = APEnvironment.ObjectMgr.ProjectConverterFactoryManager.GetFactory(dialog.FactoryGuid);
					Debug.Assert(factory != null);

					string tpath = stPath;
					if (factory.ProjectType == ProjectType.Project)
						tpath = Path.ChangeExtension(tpath, ".project");
					else if (factory.ProjectType == ProjectType.Library)
						tpath = Path.ChangeExtension(tpath, ".library");
					else
						tpath = Path.ChangeExtension(tpath, ".~project");
					try
					{
						// Only a primary import gets the Primary and ProvidesLanguageModel
						// attributes. Otherwise an empty attribute list is passed.
						if (bPrimary)
						{
							APEnvironment.Engine.Projects.ImportProject(
								stPath,
								tpath,
								dialog.FactoryGuid,
								new Guid[] {
									ProjectAttributes.Primary,
									ProjectAttributes.ProvidesLanguageModel
								});
						}
						else
						{
							APEnvironment.Engine.Projects.ImportProject(
								stPath,
								tpath,
								dialog.FactoryGuid,
								new Guid[] { });
						}
						return tpath;
					}
					catch (SilentOperationCancelledException)
					{
						return null;
					}
					catch (Exception e)
					{
						string stTextOfCallback;
						if (e.Message != null && e.Message.Length > 0)
							stTextOfCallback = string.Format(Resources.ConvertProjectFailedWithReason, e.Message);
						else
							stTextOfCallback = Resources.ConvertProjectFailed;
						APEnvironment.MessageService.Error(stTextOfCallback, "ConvertOldProjectFormatError", e);
						// A partly converted project still returns its path, so the caller can go
						// on with it after the error message.
						if (e is ProjectConversionFailedException
							&& ((ProjectConversionFailedException)e).Partially)
							return tpath;
						else
							return null;
					}
				}
				else
				{
					APEnvironment.MessageService.Error("Not implemented yet.", "NotImplementedYet");
				}
			}
			return null;
		}

		/// <summary>
		/// Closes the current project.
		/// </summary>
		/// <param name="bAllowCancel">set to <c>true</c> to display a cancel button in the dialog,
		/// otherwise the user doesn't have the possibility to cancel project closing</param>
		/// <returns><c>false</c> only if project closing has been cancelled</returns>
		public static bool CloseProject(bool bAllowCancel)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project != null)
			{
				// Views commit their pending edits before the dirty check. A cancel from any view
				// aborts the close, but only when cancel is allowed.
				DirtyState dirtyState = GetDirtyState(project, true, bAllowCancel);
				if (dirtyState == DirtyState.Cancelled)
					return false;
				else if (dirtyState == DirtyState.Dirty)
				{
					string stText = Resources.ProjectUnsavedChanges;
					// Without bAllowCancel there is no Cancel button. Any result other than Yes or
					// No still takes the default branch and returns false.
					PromptChoice promptChoice = bAllowCancel ? PromptChoice.YesNoCancel : PromptChoice.YesNo;
					switch (APEnvironment.MessageService.Prompt(stText, promptChoice, PromptResult.No, "ProjectUnsavedChanges"))
					{
						case PromptResult.Yes:
							// Project should be saved
							if ((project is IProject6) && (((IProject6)project).GetWriteProtectionMode() != ProjectWriteProtectionMode.none))
							{
								// With project protection the FileSave command does not work (due to dirtyness of object manager).
								// Use SaveAs command instead.
								ICommandManager3 cmdMgr = APEnvironment.Engine.CommandManager as ICommandManager3;
								if (cmdMgr == null)
									return false;
								try
								{
									string[] args = cmdMgr.CreateStandardCommandBatchArguments(GUID_FILESAVEASCOMMAND, false);
									if (args == null)
										return false;
									cmdMgr.ExecuteCommand(GUID_FILESAVEASCOMMAND, args);
								}
								catch (Exception e)
								{
									APEnvironment.MessageService.Error(e.Message, "FileSaveAsError", e);
									return false;
								}
							}
							else
							{
								if (!CreateBackupFile(project.Path) ||
									!RawProjectSave(project, null, null, true, true))
									return false;
								if (project is IProject5)
									((IProject5)project).ExplicitlySaved = true;
							}
							break;
						case PromptResult.No:
							// new project shouldn't be saved (changes are lost), continue with closing the project
							break;
						default:
							// cancel
							return false;
					}
				}

				// The autosave file is removed only after Close succeeds. A failed close leaves it
				// in place for recovery.
				if (project.Close())
				{
					RemoveAutoSaveFile(project.Path);
					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Saves the current project.
		/// </summary>
		/// <param name="profile">Profile of the current project</param>
		/// <param name="stProfileName">The name of the profile in which data is to be saved.</param>
		/// <returns><c>true</c> if the current project has been successfully saved,
		/// otherwise <c>false</c></returns>
		/// <seealso cref="PELTELOR.ElreVia.Core.IProject.Save"/>
		public static bool SaveProject(Profile profile = null, string stProfileName = null)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project != null)
			{
				try
				{
					// The autosave file is deleted only after both the backup and the save
					// succeed.
					if (CreateBackupFile(project.Path) && RawProjectSave(project, profile, stProfileName, true, true))
					{
						RemoveAutoSaveFile(project.Path);
						return true;
					}
					return false;
				}
				catch (SilentOperationCancelledException)
				{
					return false;
				}
				catch (PELTELOR.ElreVia.Core.Security.X509UsageException e)
				{
					// Here the file was saved but signing it failed. This is reported as a warning
					// and still counts as a successful save.
					string stTextOfCallback =
						Resources.SaveProjectOkButSignatureFailed + Environment.NewLine + e.Message;
					APEnvironment.MessageService.Warning(stTextOfCallback, "SaveProjectOkButSignatureFailed");
					return true;
				}
				catch (Exception e)
				{
					string stTextOfCallback = string.Format(Resources.SaveProjectFailed, e.Message);
					APEnvironment.MessageService.Error(stTextOfCallback, "SaveProjectFailed", e);
					return false;
				}
			}
			else
				return true;
		}

		private static bool RawProjectSave(IProject project, Profile profile, string stProfileName, bool bCheckDifferentProfile, bool checkSufficientLibraryInfo)
		{
			// Without ICommandManager4 no permission check is done. With it, a denied FileSave
			// permission returns false without saving.
			if (!(APEnvironment.Engine.CommandManager is ICommandManager4) ||
				((ICommandManager4)APEnvironment.Engine.CommandManager).CheckPermission(FileSaveCommand.TypeGuid, false))
			{
				if (APEnvironment.Engine.Frame != null)
				{
					// The read-only dialog needs a frame. Without one, a read-only file goes
					// straight to project.Save.
					if (AuthFile.Exists(project.Path)
						&& (AuthFile.GetAttributes(project.Path) & FileAttributes.ReadOnly) != 0)
					{
						SaveOfReadOnlyFileDialog saveOfReadOnlyFileDlg = new SaveOfReadOnlyFileDialog();
						saveOfReadOnlyFileDlg.Initialize(project.Path);

						if (saveOfReadOnlyFileDlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
						{
							// Overwrite removes only the ReadOnly attribute and keeps the other
							// attributes. Otherwise the user is sent to Save As with a profile of
							// their choice.
							if (saveOfReadOnlyFileDlg.Overwrite)
							{
								AuthFile.SetAttributes(
									project.Path,
									AuthFile.GetAttributes(project.Path) & ~FileAttributes.ReadOnly);
							}
							else
							{
								string stTitle = Resources.FileSaveTitle;
								string stPath = APEnvironment.Engine.Projects.PrimaryProject.Path;
								if (DisplayStandardSaveFileAsDialog(stTitle, ref stPath, out stProfileName))
								{
									profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
									return SaveProjectAs(stPath, profile, stProfileName);
								}
								else
									return false;
							}
						}
						else
						{
							return false;
						}
					}
					bool skipCheckSufficientInfos = false;
					// The loop repeats until the library information is complete. No opens the
					// project info command and checks again. Yes saves without complete
					// information. Cancel, or closing the prompt, aborts.
					while (checkSufficientLibraryInfo &&
						!skipCheckSufficientInfos &&
						!HasSufficientLibraryInformation(project) &&
						APEnvironment.Engine.CommandManager is ICommandManager2
						)
					{
						switch (APEnvironment.MessageService.Prompt(Resources.IncompleteLibraryInformation, PromptChoice.YesNoCancel, PromptResult.No, "IncompleteLibraryInformation"))
						{
							case PromptResult.No:
								((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(GUID_PROJECTINFOCOMMAND, new string[] { });
								break;
							case PromptResult.Yes:
								skipCheckSufficientInfos = true;
								break;
							case PromptResult.Cancel:
							default:
								return false;
						}
					}
				}
				if (bCheckDifferentProfile && project is IProject4)
				{
					Profile projectProfile;
					string projectProfileName;
					project.GetProfile(out projectProfile, out projectProfileName);
					// The plain Save is used when no target profile is given, when the project has
					// none, or when the two are equal. Only a different profile goes through the
					// profile-specific save.
					if (
						profile == null ||
						projectProfile == null ||
						profile.Equals(projectProfile)
						)
						return project.Save();
					else
						return ((IProject4)project).Save(profile, stProfileName);
				}
				else
				{
					return project.Save();
				}
			}
			return false;
		}

		private static bool s_bDuringAutoSave = false;

		/// <summary>
		/// Saves the current project.
		/// </summary>
		/// <returns><c>true</c> if the current project has been successfully saved,
		/// otherwise <c>false</c></returns>
		/// <seealso cref="PELTELOR.ElreVia.Core.IProject.Save"/>
		public static bool AutoSaveProject()
		{
			// This guard skips autosave while one is already running, for example when it is
			// re-entered during the save, and reports it as a success.
			if (s_bDuringAutoSave)
				return true;

			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project != null)
			{
				if (project.Dirty)
				{
					string realPath = project.Path;
					try
					{
						s_bDuringAutoSave = true;
						if (APEnvironment.Engine.Frame != null)
							APEnvironment.FrameForm.Cursor = Cursors.WaitCursor;
						// The project is saved under the .autosave name. The finally block
						// restores the real path and marks the project dirty again, so the real
						// file still needs a normal save.
						project.Path = GetAutoSaveFileName(project.Path);
						// Autosave makes no backup and checks neither the profile nor the library
						// information.
						return RawProjectSave(project, null, null, false, false);
					}
					catch (SilentOperationCancelledException)
					{
						return false;
					}
					catch (Exception e)
					{
						string stTextOfCallback = string.Format(Resources.SaveProjectFailed, e.Message);
						APEnvironment.MessageService.Error(stTextOfCallback, "SaveProjectFailed", e);
						return false;
					}
					finally
					{
						// The order matters: the path is restored before SetDirty, and the guard
						// is cleared last, after the cursor is reset.
						project.Path = realPath;
						project.SetDirty();
						if (APEnvironment.Engine.Frame != null)
							APEnvironment.FrameForm.Cursor = Cursors.Default;
						s_bDuringAutoSave = false;
					}
				}
				else
					return true;
			}
			else
				return true;
		}

		/// <summary>
		/// Saves the current project under a new name.
		/// </summary>
		/// <param name="stPath">the path of the new file</param>
		/// <param name="profile">Profile to save project with</param>
		/// <param name="stProfileName">The name of the profile in which data is to be saved.</param>
		/// <returns><c>true</c> if the current project has been successfully saved</returns>
		/// <seealso cref="PELTELOR.ElreVia.Core.IProject.Save"/>
		public static bool SaveProjectAs(string stPath, Profile profile, string stProfileName)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project != null)
			{
				string stOldPath = project.Path;
				bool error = false;
				try
				{
					// The new path is set before the backup and the save, so both use the new
					// location. It is set back to stOldPath on any failure or cancel.
					project.Path = stPath;
					bool success = CreateBackupFile(stPath) && RawProjectSave(project, profile, stProfileName, true, true);
					// The language model is told about the path change even when the save failed.
					APEnvironment.LanguageModelMgr.OnSaveProjectAs(stOldPath, stPath);
					if (success)
					{
						OptionsHelper.PickList.Add(stPath, false);
						RemoveAutoSaveFile(stPath);
						return true;
					}
					error = true;
					return false;
				}
				catch (SilentOperationCancelledException)
				{
					error = true;
					return false;
				}
				catch (Exception e)
				{
					string stTextOfCallback = string.Format(Resources.SaveProjectFailed, e.Message);
					APEnvironment.MessageService.Error(stTextOfCallback, "SaveProjectFailed", e);
					error = true;
					return false;
				}
				finally
				{
					if (error)
						project.Path = stOldPath;
				}
			}
			// Without a primary project there is nothing to save, and this counts as success.
			return true;
		}

		/// <summary>
		/// Creates a backup file of the file at the specified path.
		/// </summary>
		/// <remarks>The backup file has the same path as the source file but with
		/// another extension ("<c>.backup</c>").</remarks>
		/// <param name="stPath">the path of the original file whose backup copy should be created</param>
		/// <returns>
		/// 	<c>true</c> if the backup file has been created or if there's no backup file to create
		/// (= the file at the specified path doesn't exist)
		/// </returns>
		private static bool CreateBackupFile(string stPath)
		{
			Debug.Assert(stPath != null);
			try
			{
				// No backup is made when backups are off in the options or the file does not exist
				// yet. Both cases still return true.
				if (OptionsHelper.CreateBackup && AuthFile.Exists(stPath))
				{
					// Example: "C:\p\Machine.project" becomes "C:\p\Machine.backup". Any old
					// backup is deleted first, so the copy without overwrite can succeed.
					string tpath = Path.ChangeExtension(stPath, ".backup");
					if (AuthFile.Exists(tpath))
						AuthFile.Delete(tpath);
					AuthFile.Copy(stPath, tpath, false);
				}
				return true;
			}
			catch (SilentOperationCancelledException)
			{
				return false;
			}
			catch (Exception e)
			{
				string stTextOfCallback = string.Format(Resources.BackupFileCreationFailed, e.Message);
				APEnvironment.MessageService.Error(stTextOfCallback, "BackupFileCreationFailed", e);
				return false;
			}
		}
		#endregion

		#region Common dialogs

		/// <summary>
		/// Specifies the user interface presented by the Open and Save As dialog boxes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		class OPENFILENAME
		{
			/// <summary>
			/// Specifies an integer that typically contains the length of this structure, in bytes.
			///	Windows 95/98/Me and Windows NT 4.0:Representing the structure size for the
			///	sizeof(OPENFILENAME_NT4) constant. Windows 2000/XP/Windows Vista: Representing the structure size for the
			///	sizeof(OPENFILENAME) constant.
			/// </summary>
			public int lStructSize;

			/// <summary>The identifier of the window that owns the dialog box.
			///	This member can be any valid window handle, or it can be 
			///	<c>null</c> if the dialog box has no owner.</summary>
			public IntPtr hwndOwner; 

			/// <summary>
			///	If the <c>Flags</c> member does not include the <c>OFN_ENABLETEMPLATE</c> flag,
			///	this member is ignored. If the <c>OFN_ENABLETEMPLATE</c> flag is set,
			///	<c>hInstance</c> is a handle to a memory object containing a dialog box template.
			///	If the <c>OFN_ENABLETEMPLATEHANDLE</c> flag is set, hInstance is
			///	a handle to a memory object containing a dialog box template. If neither flag is set,
			///	this member is ignored.
			/// </summary>
			public IntPtr hInstance; 

			/// <summary>
			/// Pointer to a buffer containing pairs of null-terminated filter strings. 
			/// The last string in the buffer must be terminated by two <c>null</c> characters.
			/// </summary>
			public String lpstrFilter;

			/// <summary>
			/// Pointer to a buffer containing a pair of null-terminated filter strings.
			/// The buffer is an input/output buffer in that the GetOpenFileName
			/// and GetSaveFileName functions can store data that is later examined by the calling
			/// application. If this member is not <c>null</c>, the system uses the specified filter
			/// pair to initialize the File Name list of the Save As dialog box, selecting the specified
			/// filter for display based on the current contents of the buffer.
			/// When GetOpenFileName or GetSaveFileName returns, the current contents
			///	of the buffer reflects the file that was selected from the Files of Type list box as well
			///	as the file name that was selected by the user. This allows applications
			///	to save the user's choice and use it in subsequent calls
			///	to the Open and Save As dialog boxes. If this member is <c>null</c>, no filter information
			///	is saved and the <c>nFilterIndex</c> member is ignored. The last string in the
			///	buffer must be terminated by two <c>null</c> characters.
			/// </summary>
			public string lpstrCustomFilter;

			/// <summary>
			/// Size, in characters, of the buffer pointed to by <c>lpstrCustomFilter</c>.
			/// This buffer should be at least 40 characters long.
			/// </summary>
			public int nMaxCustomFilter; 

			/// <summary>
			/// The index of the currently selected filter in
			/// the File Type control buffer. The buffer is an input/output buffer in that the
			/// GetOpenFileName and GetSaveFileName functions can
			/// assign a value to it or examine it. The first pair of strings has an index value
			/// of one, the second pair has a value of two, and so on. If the specified index
			/// is greater than the number of filter pairs or zero, the system uses the first
			/// pair. Windows 95/98/Me and Windows NT 4.0: If you specify a custom filter and the
			/// <c>FilterIndex</c> value is zero, GetOpenFileName or
			/// GetSaveFileName modify the value based on the custom filter. For example,
			/// if you specify a custom filter of TXT and the File Type control buffer contains
			/// "Lotus 1-2-3". If you set the <c>FilterIndex</c> value to zero,
			/// GetOpenFileName or GetSaveFileName change the value to one.
			/// If you examine the <c>FilterIndex</c> value after a successful return from the
			/// dialog box, the value refers to the custom filter.
			/// </summary>
			public int nFilterIndex;

			/// <summary>
			/// Pointer to a buffer that contains a file name used to initialize
			/// the File Name edit control. The first character of this buffer
			/// must be <c>null</c> if initialization is not necessary. When
			/// GetOpenFileName or GetSaveFileName returns successfully, this buffer contains
			/// the drive designator, path, file name, and extension of the selected file.
			/// </summary>
			public string lpstrFile;

			/// <summary>
			/// Size, in characters, of the buffer pointed to
			/// by lpstrFile. The buffer must be at least 256 characters long.
			/// Regardless of the Unicode or ANSI version, this member always specifies the number
			/// of characters, not bytes.
			/// </summary>
			public int nMaxFile;

			/// <summary>
			/// Pointer to a buffer that receives the file name and extension (without path information)
			/// of the selected file. This member can be <c>null</c>. 
			/// </summary>
			public string lpstrFileTitle;

			/// <summary>
			/// Size, in characters, of the buffer pointed to by lpstrFileTitle.
			/// </summary>
			public int nMaxFileTitle;

			/// <summary>
			/// Pointer to a string that specifies the initial file directory.
			/// </summary>
			public string lpstrInitialDir;

			/// <summary>
			/// Pointer to a string to be placed in the title bar of the dialog box. 
			/// If this member is <c>null</c>, the system uses the default title (that is, Save As or Open).
			/// </summary>
			public string lpstrTitle;

			/// <summary>
			/// Bit flags that can be set to initialize the dialog box. The user may
			/// set or clear some flags while the dialog box exists.
			/// </summary>
			public int Flags;

			/// Zero-based offset, in characters, from the beginning of the path
			/// to the file name component of the string pointed to by the lpstrFile member.
			public UInt16 nFileOffset;

			/// <summary>
			/// Zero-based offset, in characters, from the beginning of the path to the file name
			/// extension component of the string pointed to by the lpstrFile member.
			///	If the user typed a file name without an extension, the system appends the extension
			///	specified by the <c>lpstrDefExt</c> member.
			/// </summary>
			public UInt16 nFileExtension;

			/// <summary>
			/// Pointer to a null-terminated string that is appended
			/// to the file name if the user fails to type an extension.
			/// </summary>
			public string lpstrDefExt;

			/// <summary>
			/// Application-defined data that the system passes
			/// to the hook procedure identified by the <c>lpfnHook</c> member.
			/// </summary>
			public Int32 lCustData;

			/// <summary>
			/// Pointer to a hook procedure that can process messages intended for the dialog box,
			/// for example, the Open or Save As dialog. 
			/// </summary>
			public IntPtr lpfnHook;
			
			/// <summary>
			/// Pointer to a null-terminated string that names a dialog template resource in the
			/// module identified by the <c>hInstance</c> member.
			/// </summary>
			public IntPtr lpTemplateName;
		}

		// Bit flag values for the dwFlags member of the OPENFILENAME structure
		private const int OFN_READONLY				= 0x00000001,
						  OFN_PATHMUSTEXIST			= 0x00000800,
						  OFN_FILEMUSTEXIST			= 0x00001000;

		[DllImport("comdlg32.dll", EntryPoint = "GetOpenFileName", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool GetOpenFileName([In, Out] OPENFILENAME ofn);

		/// <summary>
		/// Displays the standard open file dialog.
		/// </summary>
		/// <param name="stTitle">the title of the dialog</param>
		/// <param name="stFileName">the file name that has been choosen by the user</param>
		/// <param name="converterFactoryOrFilterGuid">the GUID of the converter or additional open dialog filter
		/// that corresponds to the file type chosen by the user</param>
		/// <param name="readOnly">Tells whether the file is to be opened in read-only mode</param>
		/// <returns><c>true</c> if the user has successfully chosen a file, otherwise <c>false</c></returns>
		public static bool DisplayStandardOpenFileDialog(string stTitle, out string stFileName,
			out Guid converterFactoryOrFilterGuid, out bool readOnly)
		{
			FileOpenFilterCollection filters = new FileOpenFilterCollection();

			// add filter for project and library
			filters.AddProject();
			// With simplified library handling only the project filter is offered, so the filter
			// indexes of the entries below shift by one.
			if (!SimplifiedLibraryHandling)
			{
				filters.AddLibrary();
			}

			// add the filters of all additional file open dialog filters
			foreach (IAdditionalFileOpenDialogFilter filter in APEnvironment.CreateAdditionalFileOpenDialogFilters())
				filters.AddFilter(filter);

			// add filter for each project converter
			foreach (IProjectConverterFactory converterFactory in APEnvironment.ObjectMgr.ProjectConverterFactoryManager.Factories)
			{
				// A converter that throws while its filter is being added is left out of the
				// dialog.
				try
				{
					filters.AddConverter(converterFactory);
				}
				catch
				{
					// project converters which are not usable (e.g. license or reason) are not shown
				}
			}

			// create and initialize OPENFILENAME
			OPENFILENAME ofn = new OPENFILENAME();
			// Marshal.SizeOf gives the marshalled size of the structure. The dialog uses it to
			// tell which structure layout it was given.
			ofn.lStructSize = Marshal.SizeOf(ofn);
			ofn.hwndOwner = APEnvironment.FrameForm.Handle;
			ofn.lpstrFilter = filters.GetFilterText();
			ofn.nFilterIndex = OptionsHelper.OpenProjectFilterIndex;
			// The buffer is 0x1000, that is 4096 characters of '\0', and nMaxFile states the same
			// length.
			ofn.lpstrFile = new string('\0', OFN_FILEMUSTEXIST);
			ofn.nMaxFile = OFN_FILEMUSTEXIST;
			ofn.lpstrInitialDir = OptionsHelper.OpenProjectInitialDirectory;
			ofn.lpstrTitle = stTitle;
			ofn.Flags = OFN_PATHMUSTEXIST | OFN_FILEMUSTEXIST;
			ofn.lpstrDefExt = "project";

			if (GetOpenFileName(ofn))
			{
				stFileName = ofn.lpstrFile;
				// OFN_READONLY comes back set when the user ticked the read-only box in the
				// dialog.
				readOnly = (ofn.Flags & OFN_READONLY) != 0;
				// nFilterIndex is 1-based, so it is turned into a 0-based index. An unknown type
				// is reported, and the saved filter index and directory are left unchanged.
				if (!filters.GetConverterFactoryOrFilterGuid(stFileName,
					ofn.nFilterIndex - 1, out converterFactoryOrFilterGuid))
				{
					APEnvironment.MessageService.Error(Resources.UnsupportedFileType, "UnsupportedFileType");
					return false;
				}

				// remember the last chosen filter index and directory
				OptionsHelper.OpenProjectFilterIndex = ofn.nFilterIndex;
				OptionsHelper.OpenProjectInitialDirectory = Path.GetDirectoryName(stFileName);

				return true;
			}
			else
			{
				stFileName = null;
				readOnly = false;
				converterFactoryOrFilterGuid = Guid.Empty;
				return false;
			}
		}

		/// <summary>
		/// Displays the standard "Save As" dialog.
		/// </summary>
		/// <param name="stTitle">the title of the dialog</param>
		/// <param name="stPath">On input: the path to be displayed as the default.
		/// On output: the path of the new project.</param>
		/// <param name="stProfileName">The profile selected by the user</param>
		/// <returns><c>true</c> if the user has entered a valid path, otherwise <c>false</c></returns>
		public static bool DisplayStandardSaveFileAsDialog(string stTitle, ref string stPath, out string stProfileName)
		{
			SaveFileDialog saveFileDlg = new SaveFileDialog();
			// Path.GetExtension returns ".library". The DefaultExt setter drops the leading dot,
			// which is why "library" is compared on the next use.
			saveFileDlg.DefaultExt = Path.GetExtension(stPath);

			StringBuilder sbFilters = new StringBuilder(SimplifiedLibraryHandling ? Resources.FileSaveFilterSimple : Resources.FileSaveFilter);

			// This list must stay in the same order as the filter entries. The current profile
			// comes first and matches the base filter text. The four Collect calls then append
			// filter entries and names in step.
			List<string> profileNameList = new List<string>();
			profileNameList.Add(APEnvironment.ProfileName);
			IDictionary<string,string> profileNameToPath;
			CollectInstallerProfiles(profileNameList, sbFilters, out profileNameToPath);
			CollectLocalProfiles(profileNameList, sbFilters);
			CollectLocalInformationalProfiles(profileNameList, sbFilters);
			CollectCustomInformationalProfiles(profileNameList, sbFilters);

			saveFileDlg.Filter = sbFilters.ToString();
			// Index 2 selects the library entry of the current profile, and 1 selects the project
			// entry.
			saveFileDlg.FilterIndex = string.Equals(saveFileDlg.DefaultExt, "library", StringComparison.OrdinalIgnoreCase) ? 2 : 1;
			saveFileDlg.Title = stTitle;
			saveFileDlg.FileName = Path.GetFileNameWithoutExtension(stPath);
			saveFileDlg.InitialDirectory = Path.GetDirectoryName(stPath);

			if (saveFileDlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
			{
				stPath = saveFileDlg.FileName;
				if (SimplifiedLibraryHandling)
				{
					// With simplified handling there is one filter entry per profile. Example:
					// FilterIndex 3 gives profileNameList[2].
					stProfileName = profileNameList[saveFileDlg.FilterIndex - 1];
				}
				else
				{
					// Each profile has two filter entries, project and library. Example:
					// FilterIndex 3 or 4 gives (3-1)/2 = (4-1)/2 = 1, that is profileNameList[1].
					stProfileName = profileNameList[(saveFileDlg.FilterIndex - 1) / 2];
				}
				string path;
				// Installer profiles are listed by their description. Their profile path is what
				// is returned in stProfileName.
				if (profileNameToPath.TryGetValue(stProfileName, out path))
				{
					stProfileName = path;
				}
				return true;
			}
			else
			{
				stPath = null;
				stProfileName = null;
				return false;
			}
		}

		private static void AppendFilter(string profileName, StringBuilder sbFilters)
		{
			string resourceFormat = SimplifiedLibraryHandling ? Resources.FileSaveFilterCompatSimple : Resources.FileSaveFilterCompat;
			// Each profile adds "|" plus its formatted entry to the base filter text.
			sbFilters.Append("|");
			sbFilters.AppendFormat(resourceFormat, profileName);
		}

		private static void CollectCustomInformationalProfiles(List<string> profileNameList, StringBuilder sbFilters)
		{
			foreach (string profileName in CustomInformationalProfileService.ProfileNames)
			{
				try
				{
					// Names already listed are skipped. An exception for one profile only drops
					// that profile.
					if (!profileNameList.Contains(profileName) && ConsiderCompatibilityProfile(profileName, true))
					{
						AppendFilter(profileName, sbFilters);
						profileNameList.Add(profileName);
					}
				}
				catch
				{
				}
			}
		}

		private static void CollectLocalInformationalProfiles(List<string> profileNameList, StringBuilder sbFilters)
		{
			foreach (string profileName in ComponentManager.Singleton.InformationalProfileList.GetProfiles())
			{
				try
				{
					if (!profileNameList.Contains(profileName) && ConsiderCompatibilityProfile(profileName, true))
					{
						AppendFilter(profileName, sbFilters);
						profileNameList.Add(profileName);
					}
				}
				catch
				{
				}
			}
		}

		private static IEnumerable<ELREVIA.InstallerIntegration.IInstallationProfile> LoadInstallerProfiles()
		{
			return APEnvironment.InstallerServiceOrNull != null && APEnvironment.InstallerServiceOrNull.InstallerVersion >= new Version(1,3,0,0)
				? APEnvironment.InstallerServiceOrNull.GetAllProfiles()
				: Enumerable.Empty<ELREVIA.InstallerIntegration.IInstallationProfile>();

		}

		private static void CollectInstallerProfiles(List<string> profileNameList, StringBuilder sbFilters, out IDictionary<string,string> profileToPath)
		{
			profileToPath = new Dictionary<string,string>();
			IEnumerable<ELREVIA.InstallerIntegration.IInstallationProfile> installerProfilePaths = LoadInstallerProfiles();
			foreach (var profile in installerProfilePaths)
			{
				try
				{
					// Installer profiles are not checked for duplicates. The same description
					// later overwrites its path entry.
					if (ConsiderCompatibilityProfile(profile.Profile))
					{
						string profileName = profile.InstallationDescription;
						AppendFilter(profileName, sbFilters);
						profileNameList.Add(profileName);
						profileToPath[profileName] = profile.ProfilePath;
					}
				}
				catch
				{
				}
			}
		}

		private static void CollectLocalProfiles(List<string> profileNameList, StringBuilder sbFilters)
		{
			foreach (string profileName in ComponentManager.Singleton.ProfileList.GetProfiles())
			{
				try
				{
					if (ConsiderCompatibilityProfile(profileName, false))
					{
						AppendFilter(profileName, sbFilters);
						profileNameList.Add(profileName);
					}
				}
				catch
				{
				}
			}
		}

		internal static bool ConsiderCompatibilityProfile(Profile profile)
		{
			if (profile == null)
				return false;
			// Exclude 3.2 profiles
			return SupportsNewStorageFormat(profile);
		}

		internal static bool ConsiderCompatibilityProfile(string stProfileName, bool bInformationalProfile)
		{
			// The current profile is already the first entry in the list, so it is excluded here.
			if (stProfileName == APEnvironment.ProfileName)
				return false;
			Profile profile;
			if (bInformationalProfile)
				try
				{
					profile = ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfileName);
				}
				catch
				{
					// A name not found among the local informational profiles is looked up in the
					// custom informational profile service.
					profile = CustomInformationalProfileService.GetProfile(stProfileName);
				}
			else
				profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
			return SupportsNewStorageFormat(profile);
		}

		internal static bool SupportsNewStorageFormat(Profile profile)
		{
			if (profile == null)
				return false;
			// Exclude 3.2 profiles
			VersionConstraint versionConstraint = profile.GetVersionConstraint(GUID_OBJECTMANAGERPLUGIN);
			// A profile without a version constraint for the object manager plugin is treated as
			// not supporting the storage format.
			if (versionConstraint == null)
				return false;
			ExactVersionConstraint exact = versionConstraint as ExactVersionConstraint;
			if (exact != null && exact.Version < V3_3_0_0)
				return false;
			return true;
		}

		#endregion

		/// <summary>
		/// Returns the current value of the AtStartup option,
		/// taking into account the project option given as a command line parameter (which overrules the AtStartup option).
		/// </summary>
		/// <returns>the current value of the AtStartup option</returns>
		public static AtStartup2 GetEffectiveAtStartup()
		{
			string stPath = APEnvironment.Engine.CommandLineManager.GetOption(CMDLINE_OPTION_PROJECT);
			// A "project" option on the command line overrides the AtStartup setting with the
			// empty environment.
			if (stPath != null)
			{
				// overrule AtStartup option with the command line option
				return AtStartup2.ShowEmptyEnvironment;
			}

			return OptionsHelper.AtStartup;
		}

		/// <summary>
		/// Called when the PrimaryProjectSwitched event occurs.
		/// </summary>
		/// <param name="oldProject">the old project</param>
		/// <param name="newProject">the new project</param>
		private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (oldProject != null)
			{
				try
				{
					// Leftover autosave files of the previous project are deleted. Errors here are
					// ignored so that the project switch is not disturbed.
					RemoveAutoSaveFile(oldProject.Path);
				}
				// if any exceptions are left over, just do nothing.
				catch { }
			}
		}

		private static void OnQueryProjectConcurrentlyUsed(object sender, QueryProjectConcurrentlyUsedEventArgs e)
		{
			string question = string.Format(Properties.Resources.ProjectConcurrentlyUsed, e.UserName, e.MachineName);
			// Open continues only when the user answers Yes. No is the default answer.
			if (APEnvironment.MessageService.Prompt(question, PromptChoice.YesNo, PromptResult.No, "ProjectConcurrentlyUsed", e) == PromptResult.Yes)
				e.ContinueOpen();
			else
				e.CancelOpen();
		}

		private static void OnBeforeCompile(object sender, PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs e)
		{
			if (OptionsHelper.SaveBeforeBuild
				&& APEnvironment.Engine.Projects.PrimaryProject != null
				&& APEnvironment.Engine.Projects.PrimaryProject.Dirty)
			{
				// The SaveProject result is ignored. A failed save does not stop the compile or
				// the download.
				SaveProject(null, null);
			}
		}

		private static void OnBeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
		{
			if (OptionsHelper.SaveBeforeBuild
				&& APEnvironment.Engine.Projects.PrimaryProject != null
				&& APEnvironment.Engine.Projects.PrimaryProject.Dirty)
			{
				SaveProject(null, null);
			}
		}

		/// <summary>
		/// Determines whether path is inside a library repository.
		/// </summary>
		/// <seealso cref="PELTELOR.ElreVia.ProjectInfo.ProjectInfoHelper.IsPathInLibraryRepository"/>
		public static bool IsPathInLibraryRepository(string stPath)
		{
			try
			{
				string dir = Path.GetDirectoryName(stPath);
				string version = Path.GetFileName(dir);
				string depfile = Path.Combine(dir, "dependencies");
				string infofile = Path.Combine(dir, "projectinfo");
				Version tmpVersion;
				if (APEnvironment.CompiledLibraryCreator.IsLibraryPath(stPath)
					&& AuthFile.Exists(depfile)
					&& AuthFile.Exists(infofile)
					&& Version.TryParse(version, out tmpVersion)
				)
					return true;
			}
			catch { }
			return false;
		}

		public static string AssertNamingConventions(string stLocation, string stName, string stTemplate = null)
		{
			IOEMCustomization oemCustomization = APEnvironment.Engine.OEMCustomization;
			bool isSet = oemCustomization.HasValue("FileCommands", "ProjectNamingConvention");
			ProjectNamingConventionDelegate namingConvention = isSet ? oemCustomization.GetValue("FileCommands", "ProjectNamingConvention") as ProjectNamingConventionDelegate : null;
			// Without an OEM naming-convention delegate, null is returned, which means no
			// objection.
			if (namingConvention == null)
				return null;
			return namingConvention(stLocation, stName, stTemplate);
		}

		internal static bool IsProjectFileIntegrityDisabled()
		{
			bool disableFileIntegrityCheck = false;
			// The integrity check stays enabled unless the OEM customization sets this value to
			// true.
			if (APEnvironment.Engine.OEMCustomization != null && APEnvironment.Engine.OEMCustomization.HasValue("Security", "DisableProjectFileIntegrity"))
				disableFileIntegrityCheck = APEnvironment.Engine.OEMCustomization.GetBoolValue("Security", "DisableProjectFileIntegrity");
			return disableFileIntegrityCheck;
		}

		internal static IProjectInfoObject GetProjectInfoObject(IProject project)
		{
			IMetaObject projInfoMetaObj = null;
			IProjectInfoObject projInfoObj = null;
			try
			{
				projInfoMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, GUID_PROJECTINFOOBJECT);
				Debug.Assert(projInfoMetaObj != null);
				// Any failure, including a missing object or a cast error, gives null rather than
				// an exception.
				projInfoObj = (IProjectInfoObject)projInfoMetaObj.Object;
				Debug.Assert(projInfoObj != null);
				return projInfoObj;
			}
			catch
			{
				return null;
			}
		}

		private static bool HasSufficientLibraryInformation(IProject project)
		{
			string fileExtension = Path.GetExtension(project.Path).ToLowerInvariant();
			// Only ".library" files, compared in lower case, need title, version and company.
			// Every other project counts as complete.
			if (fileExtension != ".library")
				return true;

			IProjectInfoObject projInfoObj = GetProjectInfoObject(project);
			if (projInfoObj == null)
				return false;

			string title = projInfoObj.GetValue("Title") as string;
			IVersion version = projInfoObj.GetValue("Version") as IVersion;
			string company = projInfoObj.GetValue("Company") as string;

			// A title or company made only of whitespace counts as missing.
			if (title == null || title.Trim().Length == 0)
				return false;
			if (version == null)
				return false;
			if (company == null || company.Trim().Length == 0)
				return false;
			return true;
		}

		internal static bool SimplifiedLibraryHandling
		{
			get
			{
				var featureSettingsMgr = APEnvironment.FeatureSettingsMgrOrNull;
				if (featureSettingsMgr == null)
					return false;
				// This is false when the feature settings manager is missing or the setting is not
				// set.
				return featureSettingsMgr.GetFeatureSettingValue("library-management", "enable-simplified-library-handling", false);
			}
		}

		internal static DirtyState GetDirtyState(IProject project, bool duringProjectClose, bool allowCancel)
		{
			if (project == null)
				return DirtyState.Clean;

			// Kinda sad that this step is only necessary for the archive library scenario
			// because the archiving process saves the project and thus resets the dirty state
			// without the GUI windows (which are considered dirty and are saved with the project)
			// having stored their content.
			bool cancelFound = false;
			if (APEnvironment.Engine.Frame != null)
			{
				foreach (IView view in APEnvironment.Engine.Frame.GetViews())
				{
					IHasCommittableChanges obj = view as IHasCommittableChanges;
					// Every view is asked to commit, even after one has refused, so all views get
					// the chance to store their content.
					if (obj != null && !obj.CommitChanges(project.Handle, duringProjectClose, allowCancel))
						cancelFound = true;
				}
			}

			// A refused commit counts as a cancel only when cancelling is allowed. Otherwise the
			// normal dirty check decides.
			if (cancelFound && allowCancel)
				return DirtyState.Cancelled;
			else if (project.Dirty)
				return DirtyState.Dirty;
			else
				return DirtyState.Clean;
		}

	}
}
