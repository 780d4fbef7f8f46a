/*
 * Implements the scripting API for creating, opening, converting and listing projects through one
 * shared instance, and every project handed back is wrapped by
 * ScriptDriverProjects.Instance.CreateScriptProject. The open overloads funnel into the
 * seven-argument open, which hooks password, login and concurrent-use events only for the duration
 * of the call so a script can answer those prompts without interaction. The open_archive overloads
 * funnel into the last one, which resolves a target path, extracts with a NotifyHandler answering
 * prompts, then calls that open. GetAttributes decides whether a project becomes primary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.WorkspaceObject;

namespace PELTELOR.ElreVia.ScriptDriverProjects {

  internal class ScriptProjects : IScriptProjects6 {
    /// <summary>
    /// The class has no instance fields, so every caller shares this one object without per-call
    /// state.
    /// </summary>
    static internal readonly ScriptProjects Instance = new ScriptProjects();

    /// <summary>
    /// Attributes used for create, open and convert when bPrimary is true: the project becomes the
    /// primary one and provides the language model.
    /// </summary>
    private static readonly Guid[] PRIMARY_PROJECT_ATTRIBUTES = new[] {
      ProjectAttributes.Primary,
      ProjectAttributes.ProvidesLanguageModel
    };
    /// <summary>
    /// Non-primary projects are created, opened or imported with no extra attributes.
    /// </summary>
    private static readonly Guid[] NON_PRIMARY_PROJECT_ATTRIBUTES = new Guid[]{};

    private static Guid[] GetAttributes(bool bPrimary) {
      return bPrimary ? PRIMARY_PROJECT_ATTRIBUTES : NON_PRIMARY_PROJECT_ATTRIBUTES;
    }

    public IExtendedObject<IScriptProject> create(string stPath, bool bPrimary) {
      // Normalising first resolves a bare name against the current directory, so the directory
      // part below is normally present.
      stPath = Path.GetFullPath(stPath);
      string stPrjPath = Path.GetDirectoryName(stPath);
      // GetDirectoryName returns null for a root such as C:\, and the root itself then serves as
      // the project directory.
      if (string.IsNullOrEmpty(stPrjPath)) {
          stPrjPath = Path.GetPathRoot(stPath);
      }
      // The full path is split into directory and file name, e.g. C:\work\demo.project becomes
      // C:\work and demo.project.
      IProject project = Common.Projects.CreateProject(
        stPrjPath,
        Path.GetFileName(stPath),
        GetAttributes(bPrimary)
      );
      // Loading is completed on the new handle before its objects are queried below.
      APEnvironment.ObjectMgr.FinishLoadProject(project.Handle);

      // Only a project that contains the workspace object gets its compiler version set, its
      // options stored and the language model cleared.
      if (APEnvironment.ObjectMgr.ExistsObject(project.Handle, Common.GUID_WORKSPACEOBJECT)) {
        var cmpVerMgr = APEnvironment.CompilerVersionMgr;
        System.Version latestVersion = null;
        // Keeps the highest version by System.Version comparison, which is numeric per component,
        // e.g. from 3.5.1 and 3.5.10 it picks 3.5.10.
        foreach (var version in cmpVerMgr.AvailableCompilerVersions) {
          if (latestVersion == null || version > latestVersion)
            latestVersion = version;
        }
        ((ICompilerVersionManager2)cmpVerMgr).SetCompilerVersion(latestVersion);

        // store the current options in the workspace object
        IMetaObject wsObj = APEnvironment.ObjectMgr.GetObjectToModify(project.Handle, Common.GUID_WORKSPACEOBJECT);
        // The options are serialised into memory; MemoryStream.ToArray still returns the bytes
        // after Close, so closing before reading them is fine.
        MemoryStream optionsStream = new MemoryStream();
        APEnvironment.OptionStorage.Save(OptionRoot.ApplicationOptions, optionsStream);
        optionsStream.Close();
        (wsObj.Object as IWorkspaceObject).OptionData = optionsStream.ToArray();
        APEnvironment.ObjectMgr.SetObject(wsObj);

        // a loaded language model may be corrupted by new library versions, so clear it!
        ClearLanguageModel();
      }

      return ScriptDriverProjects.Instance.CreateScriptProject(project);
    }

    /// <summary>
    /// Password-only form: no session login, UpdateProject as update mode, and a project reported
    /// as used concurrently is not opened.
    /// </summary>
    public IExtendedObject<IScriptProject> open(string stPath, string stPassword, bool bPrimary) {
      return open(stPath, stPassword, null, null, bPrimary);
    }

    /// <summary>
    /// Adds session credentials while keeping UpdateProject and refusing a read-only open.
    /// </summary>
    public IExtendedObject<IScriptProject> open(string stPath, string encryption_password, string session_user, string session_password, bool bPrimary) {
      return open(stPath, encryption_password, session_user, session_password, bPrimary, VersionUpdateFlags.UpdateProject, false);
    }

    /// <summary>
    /// Each handler is registered only inside the try and removed in finally, even when OpenProject
    /// throws, so it cannot answer prompts for a later open with this call's credentials.
    /// </summary>
    public IExtendedObject<IScriptProject> open(string stPath, string encryption_password, string session_user, string session_password, bool bPrimary, VersionUpdateFlags update_flags = VersionUpdateFlags.UpdateProject, bool allow_readonly = false) {
      PromptEncryptionPasswordEventHandler providePassword = null;
      EventHandler<RequestAuthorizationUpstreamEventArgs> provideNoninteractive = null;
      EventHandler<QueryProjectConcurrentlyUsedEventArgs> provideReadonlyOpen = null;
      // Set by the login handler during OpenProject; tells the code after it whether a login
      // already happened.
      bool bLoginPerformed = false;
      try {
        // unregister delegates in finally block!
        if (!string.IsNullOrEmpty(encryption_password)) {
          // Answers the encryption prompt with the given password; the handler is only created
          // when a password is supplied.
          providePassword = delegate (object sender, PromptEncryptionPasswordEventArgs args) {
            args.Proceed(encryption_password);
          };
          APEnvironment.ObjectMgr.ProvideEncryptionPassword += providePassword;
        }

        if (!string.IsNullOrEmpty(session_user)) {
          provideNoninteractive = delegate (object sender, RequestAuthorizationUpstreamEventArgs args) {
            // Logs in on the session of the project that raised the request and marks it handled;
            // bLoginPerformed is captured by the closure, so the outer method sees the change.
            APEnvironment.UserManagement.GetSession(args.ProjectHandle).Login(session_user, session_password);
            args.Handled = true;
            bLoginPerformed = true;
          };
          APEnvironment.UserManagement.RequestNoninteractiveAuthorization += provideNoninteractive;
        }

        // Registered on every call: with allow_readonly false a project reported as used
        // concurrently is cancelled, with true the open continues.
        provideReadonlyOpen = delegate (object sender, QueryProjectConcurrentlyUsedEventArgs args) {
          if (allow_readonly) {
            args.ContinueOpen();
          } else {
            args.CancelOpen();
          }
        };
        ((IProjects5)Common.Projects).QueryProjectConcurrentlyUsed += provideReadonlyOpen;

        IVersionCompatibilityManager2 versionCompatibilityManager = APEnvironment.VersionCompatibilityMgrOrNull;
        // Without IVersionCompatibilityManager2 only NoUpdate and UpdateProject are accepted, and
        // then no flags are set; any other value throws before the file is checked.
        if (versionCompatibilityManager != null) {
          versionCompatibilityManager.SetVersionUpdateFlags(update_flags);
        } else if (update_flags != VersionUpdateFlags.NoUpdate && update_flags != VersionUpdateFlags.UpdateProject) {
          throw new System.InvalidOperationException("IVersionCompatibilityManager2 not installed!");
        }

        // Checked up front so a missing file yields a FileNotFoundException naming the path.
        if (!File.Exists(stPath)) {
          throw new FileNotFoundException(string.Format(Resource1.FileX0NotFound, stPath));
        }
        IProject project = Common.Projects.OpenProject(stPath, GetAttributes(bPrimary));

        if (update_flags != VersionUpdateFlags.UpdateProject) {
          // no update -> we have to load all imported libraries to get rid of the dangling references with the handle 0
          // loads only in projects with handle 0
          Common.EnforceAllProjectsLoaded();
        }

        // Uses the opened project's handle, whereas the handler used the handle carried by the
        // request.
        if (provideNoninteractive != null && !bLoginPerformed) {
          // normally a login is performed automatically, but for unmanaged projects we still have to trigger authorization
          APEnvironment.UserManagement.GetSession(project.Handle).Login(session_user, session_password);
        }

        return ScriptDriverProjects.Instance.CreateScriptProject(project);
      }
      finally {
        if (providePassword != null) {
          APEnvironment.ObjectMgr.ProvideEncryptionPassword -= providePassword;
        }
        if (provideNoninteractive != null) {
          APEnvironment.UserManagement.RequestNoninteractiveAuthorization -= provideNoninteractive;
        }
        ((IProjects5)Common.Projects).QueryProjectConcurrentlyUsed -= provideReadonlyOpen;
      }
    }

    /// <summary>
    /// This and the next three overloads each fill one more parameter with its default (no session
    /// login, UpdateProject, no absolute-path callback, all categories) and call the fullest
    /// overload.
    /// </summary>
    public IExtendedObject<IScriptProject> open_archive(string stArchiveFile, string stProjectPath, bool bOverwrite, string stPassword) {
      return open_archive(stArchiveFile, stProjectPath, bOverwrite, stPassword, null, null);
    }

    public IExtendedObject<IScriptProject> open_archive(string stArchiveFile, string stProjectPath, bool bOverwrite, string encryption_password, string session_user, string session_password) {
      return open_archive(stArchiveFile, stProjectPath, bOverwrite, encryption_password, session_user, session_password, VersionUpdateFlags.UpdateProject);
    }

    public IExtendedObject<IScriptProject> open_archive(string stArchiveFile, string projectpath, bool bOverwrite, string encryption_password, string session_user, string session_password,
                                                        VersionUpdateFlags update_flags = VersionUpdateFlags.UpdateProject) {
      return open_archive(stArchiveFile, projectpath, bOverwrite, encryption_password, session_user, session_password, update_flags, null);
    }

    public IExtendedObject<IScriptProject> open_archive(string stArchiveFile, string projectpath, bool bOverwrite, string encryption_password, string session_user, string session_password,
                                                        VersionUpdateFlags update_flags = VersionUpdateFlags.UpdateProject, PromptAbsolutePath prompt_absolute_path = null) {
      return open_archive(stArchiveFile, projectpath, bOverwrite, encryption_password, session_user, session_password, update_flags, prompt_absolute_path, null);
    }

    public IExtendedObject<IScriptProject> open_archive(string archivefile, string projectpath, bool overwrite = false, string encryption_password = null, string session_user = null, string session_password = null,
      VersionUpdateFlags update_flags = VersionUpdateFlags.UpdateProject,
      PromptAbsolutePath prompt_absolute_path = null, IEnumerable<IScriptProjectArchiveCategory> categories_to_extract = null) {

      // The service reads the archive listing here and later extracts from the same stream.
      IProjectArchiveService service = APEnvironment.CreateFirstProjectArchiveService();
      // The using block keeps the archive stream open through extraction and the final open call.
      using (Stream input = new AuthFileStream(archivefile, FileMode.Open, FileAccess.Read)) {
        IEnumerable<string> allItemNames;
        IEnumerable<IProjectArchiveItem> projectArchiveItems;
        string primaryFilename;
        string checksum;
        service.LoadArchiveFile(input, out primaryFilename, out projectArchiveItems, out allItemNames, out checksum);

        // get and check project path
        string point;
        // Target resolution: an existing file is reused only with overwrite; an existing
        // directory, or a path ending in a slash (created if needed), gets the archive's primary
        // file name appended, e.g. C:\out\ with demo.project gives C:\out\demo.project; a file
        // path in an existing or empty directory is taken as is; a missing parent is created only
        // for .project or .library names, otherwise DirectoryNotFoundException.
        if (AuthFile.Exists(projectpath)) {
          if (overwrite) {
            point = projectpath;
          } else {
            throw new IOException(string.Format(Resource1.FileX0AlreadyExists, projectpath));
          }
        } else if (Directory.Exists(projectpath)) {
          point = Path.Combine(projectpath, primaryFilename);
        } else if (projectpath.EndsWith("/") || projectpath.EndsWith("\\")) {
          Directory.CreateDirectory(projectpath);
          point = Path.Combine(projectpath, primaryFilename);
        } else if (string.IsNullOrEmpty(Path.GetDirectoryName(projectpath)) || Directory.Exists(Path.GetDirectoryName(projectpath))) {
          point = projectpath;
        } else if (projectpath.EndsWith(".project", StringComparison.OrdinalIgnoreCase) ||
                   projectpath.EndsWith(".library", StringComparison.OrdinalIgnoreCase)) {
          Directory.CreateDirectory(Path.GetDirectoryName(projectpath));
          point = projectpath;
        } else {
          throw new DirectoryNotFoundException(string.Format(Resource1.DirectoryX0NotFound, projectpath));
        }


        // extract
        input.Seek(0, SeekOrigin.Begin);
        // The stream was rewound above because LoadArchiveFile has already read it; the handler
        // answers overwrite prompts from overwrite and absolute-path prompts from the callback.
        IExtractProjectArchiveNotifyHandler notifyHandler = new NotifyHandler(overwrite, prompt_absolute_path);
        bool bExtracted = false;
        if (categories_to_extract == null) {
          // null = archives all the things!
          bExtracted = service.ExtractArchiveFile(input, point, projectArchiveItems, EMPTY_ADDITIONAL_FILES_DICTIONARY, notifyHandler);
        } else if (!categories_to_extract.Any()) {
          // empty = archives nothing (not even additional files) but the project itself!
          bExtracted = service.ExtractArchiveFile(input, point, new List<IProjectArchiveItem>(), EMPTY_ADDITIONAL_FILES_DICTIONARY, notifyHandler);
        } else {
          // extract only the requested categories
          var availableCategories = APEnvironment.CreateProjectArchiveCategories().Select(avc => TypeGuidAttribute.FromObject(avc).Guid).ToList();
          // Holds only requested category GUIDs this installation knows; unknown ones raise a
          // scripting warning and are dropped, so if none match, extraction behaves like an empty
          // categories_to_extract.
          var availableCategeoriesPyHasRequested = new List<Guid>();
          foreach (var cat in categories_to_extract) {
            // Matching is by GUID only; cat.name serves just the warning text.
            if (!availableCategories.Contains(cat.guid)) {
              ScriptMessage msg = new ScriptMessage(Severity.Warning, string.Format(Resource1.WarningPassedCategoryNotAvailable, cat.name));
              APEnvironment.MessageStorage.AddMessage(APEnvironment.ScriptingMessageCategory, msg);
              continue;
            }
            availableCategeoriesPyHasRequested.Add(cat.guid);
          }
          // filter the items to extract by their category which python requested.
          var itemsToExtract = projectArchiveItems.Where(i => availableCategeoriesPyHasRequested.Contains(TypeGuidAttribute.FromObject(i.Category).Guid));
          bExtracted = service.ExtractArchiveFile(input, point, itemsToExtract, EMPTY_ADDITIONAL_FILES_DICTIONARY, notifyHandler);
        }
        // When extraction reports false the script gets null and no project is opened.
        if (!bExtracted) {
          return null;
        }
        // The extracted project is always opened as primary and never read-only; credentials and
        // update flags are passed on.
        return open(point, encryption_password, session_user, session_password, true, update_flags, false);
      }
    }

    /// <summary>
    /// Shared empty map passed as the additional-files argument in all three extraction calls.
    /// </summary>
    private static readonly IDictionary<string, string> EMPTY_ADDITIONAL_FILES_DICTIONARY = new Dictionary<string, string>();

    /// <summary>
    /// The primary project containing all library information.
    /// </summary>
    public IExtendedObject<IScriptProject> primary {
      get {
        IProject project = Common.Projects.PrimaryProject;
        // Scripts get null when no primary project is loaded.
        if (project == null) {
          return null;
        }
        return ScriptDriverProjects.Instance.CreateScriptProject(project);
      }
    }

    public IExtendedObject<IScriptProject> get_by_path(string stPath) {
      return ScriptDriverProjects.Instance.CreateScriptProject(Common.Projects.GetProjectByPath(stPath));
    }

    /// <summary>
    /// All projects including primary project.
    /// </summary>
    public IList<IExtendedObject<IScriptProject>> all {
      get {
        // A new array is built on each access, so the result is a snapshot; being an array, the
        // returned IList has a fixed size.
        IProject[] projects = Common.Projects.Projects;
        IExtendedObject<IScriptProject>[] extProjects = new IExtendedObject<IScriptProject>[projects.Length];
        for (int i = 0; i < projects.Length; i++) {
          extProjects[i] = ScriptDriverProjects.Instance.CreateScriptProject(projects[i]);
        }
        return extProjects;
      }
    }

    /// <summary>
    /// A non-empty converter string must parse as a GUID (new Guid throws FormatException
    /// otherwise); an empty one selects the converter by file name.
    /// </summary>
    public IExtendedObject<IScriptProject> convert(string stPath, string stOutputPath, string converter, bool bPrimary) {
      if (!string.IsNullOrEmpty(converter)) {
        return convert(stPath, stOutputPath, new Guid(converter), bPrimary);
      }

      // Factories are tried in order and the first one whose filter matches the file name wins.
      IProjectConverterFactory[] factories = APEnvironment.ObjectMgr.ProjectConverterFactoryManager.Factories;
      string file = Path.GetFileName(stPath);
      foreach (IProjectConverterFactory converterFactory in factories) {
        // FileFilter alternates descriptions and patterns separated by '|', so odd indices hold
        // patterns, each possibly several joined by ';', e.g. "Old|*.a;*.b" yields *.a and *.b.
        string[] filter = converterFactory.FileFilter.Split(new[] { '|' });
        for (int i = 1; i < filter.Length; i += 2) { // Description | *.project | ... | *.library
          foreach (string extension in filter[i].Split(new[] { ';' },
                                                       StringSplitOptions.RemoveEmptyEntries)) {
            if (Common.Like(file, extension)) { // Like already ignores case ...
              Guid guid = TypeGuidAttribute.FromObject(converterFactory).Guid;
              return convert(stPath, stOutputPath, guid, bPrimary);
            }
          }
        }
      }
      // Reached only when no factory's pattern matched the file name.
      throw new KeyNotFoundException(string.Format(Resource1.NoMatchingConverterFoundForFileX0, file));
    }

    public IExtendedObject<IScriptProject> convert(string stPath, string stOutputPath, Guid converterGuid, bool bPrimary) {
      IProjectConverterFactory factory = APEnvironment.ObjectMgr.ProjectConverterFactoryManager.GetFactory(converterGuid);
      // An unknown converter GUID ends in KeyNotFoundException before any file is touched.
      if (factory == null) {
        throw new KeyNotFoundException(string.Format(Resource1.NoConverterFactoryFoundWithGuidX0, converterGuid));
      }
      // The default output keeps the input's folder and name and changes only the extension by
      // project type, e.g. C:\in\old.xyz becomes C:\in\old.project for a project converter; other
      // types get .~project.
      if (string.IsNullOrEmpty(stOutputPath)) {
        if (factory.ProjectType == ProjectType.Project) {
          stOutputPath = Path.ChangeExtension(stPath, ".project");
        } else if (factory.ProjectType == ProjectType.Library) {
          stOutputPath = Path.ChangeExtension(stPath, ".library");
        } else {
          stOutputPath = Path.ChangeExtension(stPath, ".~project");
        }
      }

      IProject project = APEnvironment.Engine.Projects.ImportProject(stPath, stOutputPath, converterGuid, GetAttributes(bPrimary));
      // Marked dirty so the converted project is treated as having unsaved changes.
      project.SetDirty();
      return ScriptDriverProjects.Instance.CreateScriptProject(project);
    }

    /// <summary>
    /// Runs the clean-all command with --force through ICommandManager2 when the command manager
    /// supports it, otherwise through a directly created command; if that command is null nothing
    /// is cleaned and no error is raised.
    /// </summary>
    private static void ClearLanguageModel() {
      if (APEnvironment.Engine.CommandManager is ICommandManager2) {
        ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(APEnvironment.CleanAllCommandTypeGuid, "--force");
      } else {
        IStandardCommand command = APEnvironment.CreateCleanAllCommand();
        if (command != null) {
          command.ExecuteBatch("--force");
        }
      }
    }
  }

  /// <summary>
  /// Answers archive-extraction prompts without user interaction: overwrites follow the constructor
  /// flag, errors always cancel, absolute-path prompts go to the script callback or are declined,
  /// and the category and finish notifications do nothing.
  /// </summary>
  internal class NotifyHandler : IExtractProjectArchiveNotifyHandler3 {
    private readonly bool OVERWRITE;
    private readonly PromptAbsolutePath _promptAbsolutePath;

    internal NotifyHandler(bool bOverwrite, PromptAbsolutePath promptAbsolutePath) {
      OVERWRITE = bOverwrite;
      _promptAbsolutePath = promptAbsolutePath;
    }

    /// <summary>
    /// Records that at least one absolute-path prompt was declined because no callback was given.
    /// </summary>
    internal bool WasPromptAbsolutePath {
      get;
      private set;
    }

    #region IExtractProjectArchiveNotifyHandler Members

    public PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText) {
      // Same answer for every item: with overwrite off, existing files are kept.
      if (!OVERWRITE) {
        return PromptOverwriteResult.No;
      }
      return PromptOverwriteResult.Yes;
    }

    public PromptErrorResult PromptError(string stItemOrFile, string stReason) {
      // Any extraction error cancels instead of letting extraction continue.
      return PromptErrorResult.Cancel;
    }

    #endregion

    #region IExtractProjectArchiveNotifyHandler2 Members

    public void SetCurrentCategory(IProjectArchiveCategory pac) {
      // not required - we don't need a waitcursor for batch sessions.
    }

    public void SetProjectAsCurrentCategory() {
      // not required - we don't need a waitcursor for batch sessions.
    }

    public void SetAdditionalFilesAsCurrentCategory() {
      // not required - we don't need a waitcursor for batch sessions.
    }

    public void Finish() {
      // not required - we don't need a waitcursor for batch sessions.
    }

    #endregion

    #region IExtractProjectArchiveNotifyHandler3 Members

    public PromptOverwriteResult PromptAbsolutePath(string stFile) {
      // With a callback, the script decides each absolute-path case itself.
      if (_promptAbsolutePath != null) {
        return _promptAbsolutePath(stFile);
      } else {
        WasPromptAbsolutePath = true;
        return PromptOverwriteResult.No;
      }
    }
    #endregion
  }
}
