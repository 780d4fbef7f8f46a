/*
 * Starts the desktop application and keeps it running until shutdown. Main hooks assembly
 * resolution, sets up product identity and version remapping, starts debug logging, and then Run
 * chooses a console path or a windowed path based on the "--noui" argument. Both paths build a
 * ComponentManager5, which loads the plug-in cache and may relaunch the process. Each path then
 * sets the active profile, creates system instances, initializes the engine and shuts it down in a
 * finally block. The windowed path keeps a splash screen responsive while the component manager
 * initializes on a worker thread, applies a one-shot culture file, holds a named mutex for the UI
 * lifetime and runs the frame form. The nested resolver probes architecture subfolders under a
 * binaries folder for strong-named assemblies, but only until a component manager singleton
 * exists.
 */
using PELTELOR.ElreVia;
using MasterTool.ElreviaLicensing;
using MasterTool.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PInvoke;
using DebugLogging = MasterTool.DebugLogging;

namespace MasterTool
{
    /// <summary>
    /// The private constructor means the only instance is the one Main creates, so the instance
    /// field _componentManager is shared by Run, both run paths and the splash progress callbacks.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Identifier used to create 3S Core product frame
        /// </summary>
        private static readonly Guid EngineFrameGuid = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        /// <summary>
        /// Identifier which is checked for the message category which should be handled as error and is NOT an error
        /// and instead should be written out as-is.
        /// </summary>
        private static readonly Guid GuidScriptMessageCategory = new Guid("{194B48A9-AB51-43ae-B9A9-51D3EDAADDF3}");

        /// <summary>
        /// Assigned in RunUI's using block, so the named mutex stays alive until the message loop
        /// and the engine shutdown in that block have finished.
        /// </summary>
        private static Mutex appMutex;

        /// <summary>
        /// These three handles are read before AttachConsole and written back afterwards by
        /// InitializeConsoleHandles; as static fields they stay referenced for the life of the
        /// process.
        /// </summary>
        private static SafeFileHandle _stdErr;

        private static SafeFileHandle _stdIn;

        private static SafeFileHandle _stdOut;

        /// <summary>
        /// Null until InitializeComponentManager runs; in the windowed path that happens on a
        /// worker thread, and the main thread reads the field only after that thread has ended.
        /// </summary>
        private ComponentManager5 _componentManager;
        private Program()
        {
        }

        /// <summary>
        /// Any exception escaping setup or Run ends here: the debugger breaks if one is attached, a
        /// crash file is saved, and the exception is not rethrown, so Main returns normally.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Only general exceptions are needed here")]
        [SuppressMessage("Globalization", "CA1308:Normalize strings to uppercase", Justification = "The name of log file is lower case.")]
        public static void Main(string productCode, string[] args)
        {
            try
            {
                // GetCallingAssembly gives the assembly that called Main, so the root folder is
                // where that caller lives rather than where this assembly lives.
                var programLocation = Assembly.GetCallingAssembly().Location;
                var rootFolder = Path.GetDirectoryName(programLocation);
                var resolver = new AssemblyResolver();

                // Hooked before any other setup so that types needed by the following calls can
                // already be found under the binaries folder; the lambda keeps the single resolver
                // instance alive.
                AppDomain.CurrentDomain.AssemblyResolve += (s, e) => resolver.TryResolve(e.Name);

                CodeBase.Helper.InstallHelper.SetDpi(programLocation);
                CodeBase.ThreeS.Utilities.PositionHelperWrapper.SetPositionHelper(new PositionHelper());

                // Runs before logging and before Run because later steps read paths, the profile
                // name and the binaries folder from ProductDef, which this call fills in.
                SetupProduct(productCode, rootFolder);

                RemapVersions();

                // This line is needed to generate log file
                DebugLogging.Start(productCode, programLocation);

                // Run blocks for the whole lifetime of the application; in the windowed path it
                // returns only after the main form closes.
                Program p = new Program();
                p.Run(args);
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
                Crash.CrashReport.AutoSaveExceptionFile(ex);
            }
        }

        /// <summary>
        ///  Name of OEM configuration file to be used on top of MasterTool OEM customization file.
        ///  The OEM customization file is expected to be located in user local AppData folder.
        ///  This method is used for test from command line to simulate different OEMs without
        ///  modifying the original default OEM customization file.
        /// </summary>
        /// <param name="oemFileName">Name of OEM customization file. This should not contain the full path of the OEM file.</param>
        [Conditional("DEBUG")]
        public static void SetOemFile(string oemFileName)
        {
            // Because the method is marked Conditional("DEBUG"), calls to it are removed from
            // callers compiled without the DEBUG symbol, so this check and assignment exist only
            // in debug builds.
            NetExtensions.Contracts.RequireArgNotNullOrWhiteSpace(oemFileName, nameof(oemFileName));
            CodeBase.Customization.Oem.OEMFileName = oemFileName;
        }


        public static void SetUserInterfaceForMT8500()
        {
            // The locations are pixel positions on the background image, and the same icon object
            // is used as the splash icon and, through SetUserInterface, as the application icon.
            var configuration = new SplashOptions
            {
                CurrentJobLocation = new Point(49, 303),
                LicenseInfoLocation = new Point(470, 217),
                ModelLocation = new Point(367, 161),
                ProgressBarLocation = new Point(49, 320),
                VersionLocation = new Point(368, 178),
                BackgroundImage = Resources.SplashScreen_2013_revb,
                FormTextName = MasterToolOEMCustomization.Options.ProductName,
                ProgressBarColor = Color.FromArgb(192, 192, 192),
                FormIcon = Evsatro.Resources.Icons.MasterToolIECXE
            };
            var splashFactory = new CommonSplashFactory(configuration);
            SetUserInterface(configuration.FormIcon, splashFactory);
        }

        /// <summary>
        /// Sets both product icon properties to the same icon and replaces the whole splash setup;
        /// the title is read from the product options at the moment of the call.
        /// </summary>
        public static void SetUserInterface(Icon icon, ISplashFactory splashFactory)
        {
            Evsatro.Utilities.ProductOEMCustomization.Icon = icon;
            Evsatro.Utilities.ProductOEMCustomization.FormIcon = icon;


            Splasher.SplashSetup = new SplashSetup
            {
                // MT splash should be Mastertool
                Factory = splashFactory,
                Icon = icon,
                Title = MasterToolOEMCustomization.Options.ProductName
            };
        }

        /// <summary>
        /// Environment.Exit does not run pending finally blocks, so the debug log is stopped
        /// explicitly before the process ends with the given code.
        /// </summary>
        private static void Exit(int exitCode)
        {
            DebugLogging.Stop();
            Environment.Exit(exitCode);
        }

        /// <summary>
        /// Registers the software version with its "beta" label first. The OEM customization
        /// configured next decides both the manufacturer name (by a single flag) and the product
        /// folder name passed to ProductDef together with the working folder.
        /// </summary>
        private static void SetupProduct(string productCode, string workingFolder)
        {
            var parallelInstall = string.Empty;
            var version = new Version("4.0.0.20");

            Key.SoftwareInformation.Setup(version, "beta");

            MasterToolOEMCustomization.ConfigureCustomization(productCode);

            var manufacturerName = Evsatro.Utilities.ProductOEMCustomization.IsVeltebex ? "Veltebex" : "Weldera Electronics";
            var ManufacturerProductFolderName = Evsatro.Utilities.ProductOEMCustomization.Name;

            CodeBase.ProductDef.Setup(productCode, ManufacturerProductFolderName, manufacturerName, workingFolder, version, parallelInstall);
        }

        /// <summary>
        /// Only in debug builds: when the config entry exists it is prefixed with a space and
        /// replaces the passed value; a missing entry (null) leaves the value unchanged.
        /// </summary>
        [Conditional("DEBUG")]
        private static void ReloadParallelInstall(ref string parallelInstall)
        {
            string val = Utility.DevSetup.ReadConfig("ParallelInstall");
            if(val != null)
            {
                parallelInstall = " " + val;
            }
        }

        private static void RemapVersions()
        {
            var fix330WrongVersion = new Version("3.30.301.0");
            var fix330RightVersion = new Version("3.30.300.0");

            Key.VersionRemappers.AddVersionRempapper(version =>
                version == fix330WrongVersion
                    ? fix330RightVersion
                    : null);
        }

        /// <summary>
        /// Called first in the console path. It saves the current standard handles, attaches to the
        /// parent process console, and restores only the handles that were valid. Handles that were
        /// invalid are left as the attach set them.
        /// </summary>
        private static void InitializeConsoleHandles()
        {
            // Re-open standard handles so that we can read and write streams in cmd.
            _stdIn = Kernel32.GetStdHandle(StdHandleType.STD_INPUT_HANDLE);
            _stdOut = Kernel32.GetStdHandle(StdHandleType.STD_OUTPUT_HANDLE);
            _stdErr = Kernel32.GetStdHandle(StdHandleType.STD_ERROR_HANDLE);

            // Attach cmd to the existing console
            // calling Console.In/Out.Read[Line] without attaching to a console first may
            // result in GetLastError()= INVALID_HANDLE_ERROR. see: http://code.msdn.microsoft.com/windowsdesktop/CSConsoleApplication-8311a068
            // AttachConsole(-1) retrieves the parent (cmd) process attaches myProcess process to that processes console.
            Kernel32.AttachConsole(-1);

            // restore standard handles
            if (!_stdIn.IsInvalid)
                Kernel32.SetStdHandle(StdHandleType.STD_INPUT_HANDLE, _stdIn);

            if (!_stdOut.IsInvalid)
                Kernel32.SetStdHandle(StdHandleType.STD_OUTPUT_HANDLE, _stdOut);

            if (!_stdErr.IsInvalid)
                Kernel32.SetStdHandle(StdHandleType.STD_ERROR_HANDLE, _stdErr);
        }

        /// <summary>
        /// Routes engine messages to the console. An Error whose category carries the script
        /// category type GUID is printed to stdout as bare text. Everything else goes to stderr as
        /// "category: severity: text"; for example, an error with text "x" in category "Build"
        /// prints "Build: Error: x" on stderr.
        /// </summary>
        private static void OnMessageAdded(PELTELOR.ElreVia.Core.Messages.IMessageCategory category, PELTELOR.ElreVia.Core.Messages.IMessage message)
        {
            if (message.Severity == PELTELOR.ElreVia.Core.Messages.Severity.Error)
            {
                var typeGuid = PELTELOR.ElreVia.Core.Components.TypeGuidAttribute.FromObject(category);
                if (typeGuid != null)
                {
                    if (GuidScriptMessageCategory.Equals(typeGuid.Guid))
                    {
                        Console.WriteLine(message.Text);
                        return;
                    }
                }
            }

            Console.Error.WriteLine("{0}: {1}: {2}", category.Text, message.Severity, message.Text);
        }

        /// <summary>
        /// A missing file does nothing; access and IO failures are swallowed, so the file may
        /// remain and the caller carries on.
        /// </summary>
        private static void TryDeleteFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Import the option file located in the MasterTool Common AppData folder.
        /// </summary>
        private static void ImportOptions()
        {
            // The cast throws if the storage does not implement IOptionStorage4, and that
            // exception leaves RunUI through its outer catch.
            var storage = (PELTELOR.ElreVia.Core.Options.IOptionStorage4)AP.Deps.OptionStorage;
            // Each "*.import.opt" file in the common folder is imported once and then deleted. A
            // file that cannot be deleted still matches the pattern and is imported again on the
            // next start.
            var optionFiles = Directory.GetFiles(CodeBase.ProductDef.CommonApplicationFolder, "*.import.opt");
            foreach (var alternatePath in optionFiles)
            {
                using (var alternateStream = File.OpenRead(alternatePath))
                {
                    storage.Import(alternateStream);
                }

                // Deletion comes after the using block because the read stream must be closed
                // before the file can be removed.
                TryDeleteFile(alternatePath);
            }
        }
    /// <summary>
    /// Writes the default projects folder under a user option key only when the value is not
    /// already there with the given type, so user choices are kept. An ArrayList gets a one-item
    /// list and a string gets the path; any other type writes nothing, though the folder is still
    /// created.
    /// </summary>
    private static void InsertDefaultPathInSubKey(
            string rootKeyGuid,
            string subKeyName,
            Type subKeyType)
        {
            var userPreferencesOptionKey = AP.Deps.OptionStorage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.User);
            var key = userPreferencesOptionKey.CreateSubKey(rootKeyGuid);
            // A null key (sub-key not created) or an existing value of the expected type both end
            // the method without touching the options.
            if (key == null || key.HasValue(subKeyName, subKeyType))
            {
                return;
            }

            string projPath = GetProjDefaultPath();
            if (subKeyType == typeof(ArrayList))
            {
                key[subKeyName] = new ArrayList { projPath };
            }
            else if (subKeyType == typeof(string))
            {
                key[subKeyName] = projPath;
            }
        }
        /// <summary>
        /// Returns "Projects" under the user's Documents folder and creates it if absent, so
        /// callers always get a path that exists.
        /// </summary>
        private static string GetProjDefaultPath()
        {
            string mydoc = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Projects");
            if (!Directory.Exists(mydoc))
            {
                Directory.CreateDirectory(mydoc);
            }

            return mydoc;
        }

        // [9103] System instance creation could bring up a system message as the DevSetup could not be
        // found if executable started from Visual Studio and Debug as parameter.
        private static void ReloadApplication()
        {
            // Skip(1) drops the executable path that GetCommandLineArgs puts first, and the
            // remaining arguments are joined with single spaces. The new process is started
            // without waiting, and the caller exits right after.
            var commandParams = Environment.GetCommandLineArgs().Skip(1).ToArray();

            if (commandParams.Length > 0)
                Process.Start(Application.ExecutablePath, string.Join(" ", commandParams));
            else
                Process.Start(Application.ExecutablePath);
        }

        /// <summary>
        /// Subscribes the handler that forwards unhandled exceptions to the component manager
        /// singleton without ending the process.
        /// </summary>
        private void CatchUnhandleException()
        {
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
        }

        /// <summary>
        /// Options are matched as whole arguments ignoring case, so "--NoUI" selects the console
        /// path but "--noui=1" does not; "--noshutdown" is only passed to the console path.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        private void Run(string[] args)
        {
            StringComparer ordinalIgnoreCase = StringComparer.OrdinalIgnoreCase;
            bool noUIOption = args.Contains("--noui", ordinalIgnoreCase);
            bool noShutdownOption = args.Contains("--noshutdown", ordinalIgnoreCase);

            if (noUIOption)
            {
                RunNoUI(noShutdownOption);
            }
            else
            {
                RunUI();
            }
        }

        /// <summary>
        /// Console run. The UI culture comes from the command line first, otherwise from the
        /// component manager if it differs from the OS. An invalid culture name prints the error
        /// and exits with code 1. If the profile cannot be set, the method returns before the
        /// engine is initialized.
        /// </summary>
        private void RunNoUI(bool dontShutdown)
        {
            InitializeConsoleHandles();

            // In this mode an unhandled exception is reported and then ends the process with exit
            // code 1.
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledExceptionNoUI;

            InitializeComponentManager();

            if (ProductCommandLine.OptionCulture != null)
            {
                try
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(ProductCommandLine.OptionCulture);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                    Exit(1);
                    throw;
                }
            }
            else if (_componentManager.SameStartupCultureAsOS == false)
            {
                Thread.CurrentThread.CurrentUICulture = _componentManager.SpecificStartupCulture;
            }

            if (!SetActiveProfile())
            {
                return;
            }

            // System instance creation reports progress through OnCreateSystemInstances, which
            // writes to the splash status.
            _componentManager.CreateSystemInstances(OnCreateSystemInstances);

            try
            {
                // The console message service and the MessageAdded handler are installed before
                // Initialize so messages raised during initialization already reach the console.
                AP.Deps.Engine.SetMessageService(new Evsatro.Utilities.ConsoleMessageService());
                AP.Deps.MessageStorage.MessageAdded += OnMessageAdded;
                AP.Deps.Engine.Initialize();

                //send an message to signal that UI is ready
                ((PELTELOR.ElreVia.Core.IEngine7)AP.Deps.Engine).ReportConsoleReady();
                return;
            }
            catch (Exception ex)
            {
                var messageFormat = "Frame instantiation failed: {0}";
                Console.Error.WriteLine(string.Format(CultureInfo.InvariantCulture, messageFormat, ex.Message));
                AP.Deps.Engine.Shutdown();
                throw;
            }
            finally
            {
                // Without "--noshutdown" the log is stopped and the engine is shut down even after
                // success; with it, the engine is left running when this method returns.
                if (!dontShutdown)
                {
                    DebugLogging.Stop();

                    AP.Deps.Engine.Shutdown();
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Only general exceptions are needed here")]
        private void RunUI()
        {
            // The fixed en-US culture is used for the splash and later as the thread's formatting
            // culture, while the UI culture comes from the component manager.
            CultureInfo splashCulture = CultureInfo.GetCultureInfo("en-US");

            // Suppress the check for illegal cross-thread calls while Debugging
            //
            Control.CheckForIllegalCrossThreadCalls = false;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The crash file location is built from the product path component and the company
            // name, joined with a space.
            Crash.CrashReport.ExceptionPath = CodeBase.ProductDef.ProductPathComponent + " " + CodeBase.ProductDef.CompanyName;

            // When a crash happens immediately, without the message clicking the X to close the form.
            Crash.HandleExceptions.SetCallbacks(messsage => AP.Deps.Engine.MessageService.Error(messsage),
                () => AP.PrimaryProject?.Path);
            tztb.TZTextBox.SetCallbacksForTztb(messsage => AP.Deps.Engine.MessageService.Error(messsage));
            UtilityUI.Controls.NumericUpDownExtended.SetCallbacksForUtilityUI(messsage => AP.Deps.Engine.MessageService.Error(messsage));
            Crash.HandleExceptions.BindUnhandleExceptionsEvents();

            // Show the MasterTool splash screen
            Splasher.Show(splashCulture);

            // Using a new thread, instantiate the ComponentManager (which loads all plug-ins and sets up the TypeDispatcher),
            // while the main thread waits on the splash screen.
            Thread thread = new Thread(InitializeComponentManager);
            thread.Start();
            while (thread.IsAlive)
            {
                Application.DoEvents();
            }

            // One-shot culture request: if the first line of CultureInfo.txt parses as an integer,
            // for example "1031", that culture id becomes the startup UI culture and is written to
            // DefaultStartupCulture.txt. An empty file or a non-numeric line changes nothing, yet
            // the request file is deleted in every case.
            var tempDefaultStartCultureInfoFile = Path.Combine(CodeBase.ProductDef.CommonApplicationFolder, "DefaultStartupCulture.txt");
            var cultureInfoFile = Path.Combine(CodeBase.ProductDef.CommonApplicationFolder, "CultureInfo.txt");
            if (File.Exists(cultureInfoFile))
            {
                string[] lines = File.ReadAllLines(cultureInfoFile);
                if (lines.Length != 0)
                {
                    if (int.TryParse(lines[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int cultureIdentifier))
                    {
                        _componentManager.SameStartupCultureAsOS = false;
                        // An id that CultureInfo does not know throws here, and the exception
                        // leaves RunUI and reaches the handler in Main.
                        _componentManager.SpecificStartupCulture = CultureInfo.GetCultureInfo(cultureIdentifier);

                        using (StreamWriter output = File.CreateText(tempDefaultStartCultureInfoFile))
                        {
                            output.WriteLine(cultureIdentifier.ToString(CultureInfo.InvariantCulture));
                        }
                    }
                }

                TryDeleteFile(cultureInfoFile);
            }

            // After verifying the tempcultureinfo.txt file we can set it
            Thread.CurrentThread.CurrentUICulture = _componentManager.SpecificStartupCulture;
            Thread.CurrentThread.CurrentCulture = splashCulture;

            if (!SetActiveProfile())
            {
                return;
            }

            // Instances are created only after the profile is set, and the crash options are
            // configured after them.
            _componentManager.CreateSystemInstances(OnCreateSystemInstances);

            SetCrashOptions();

            // The appMutex is created at this scope, so that it is not released until the UI is closed.
            //
            using (appMutex = new Mutex(true, Evsatro.Utilities.ProductOEMCustomization.Name))
            {
                try
                {
                    Form form = null;
                    try
                    {
                        Splasher.SetStatusInfo(Evsatro.Resources.Strings.Program_Starting, 1, 1);
                        // The engine is initialized before the frame is created from the frame
                        // type GUID, and the UIReady handler is attached before the message loop
                        // so the splash can be closed when the UI is ready.
                        AP.Deps.Engine.Initialize();
                        AP.Deps.Engine.Frame = _componentManager.CreateInstance<PELTELOR.ElreVia.Core.Views.IFrame>(EngineFrameGuid);
                        CodeBase.Helper.PackageManagerHelper.SuppressProductRatingWindow();
                        AP.Deps.Engine.UIReady += Engine_UIReady;

                        ImportOptions();
                    
                        // Fills default project locations for two option keys, one holding a list
                        // and one a single path, only where the user has none yet.
                        InsertDefaultPathInSubKey("{A45C4DEC-304A-491c-BB07-0413896AA152}", "NewProjectLocations", typeof(ArrayList));
                        InsertDefaultPathInSubKey("{E93963DB-3847-4430-AD38-685BBD450300}", "ExtractProjectLocation", typeof(string));

                        // The frame's window handle is turned back into a Form, and only a
                        // non-null form is run.
                        form = Control.FromHandle(AP.Deps.FrameForm.Handle) as Form;
                        form.Shown += Form_Shown;
                    }
                    catch (Exception ex)
                    {
                        // Setup failures close the splash, print to the console and rethrow to the
                        // outer catch, which logs the exception type and message and shows the
                        // crash dialog.
                        Splasher.Close();
                        Console.WriteLine("Unable to instantiate frame: {0}", ex.Message);
                        throw;
                    }

                    if (form != null)
                    {
                        Application.Run(form);
                    }
                }
                catch (Exception ex)
                {
                    MasterLogging.MasterLogger.Log.Add("mt_end_exception",
                        ("type", (object)ex.GetType().FullName),
                        ("message", (object)ex.Message));
                    DebugLogging.Stop();
                    Crash.HandleExceptions.ShowCrashReportDialog(ex);
                }
                finally
                {
                    // Runs after a normal close of the main form as well as after a crash, so the
                    // engine is always shut down before the mutex is released.
                    DebugLogging.Stop();

                    AP.Deps.Engine.Shutdown();
                }
            };
        }

        // The idea here is to set options for OEM Customization when a crash happens
        private static void SetCrashOptions()
        {
            var oEMCustomization = new Utility.OEMCustomization(CodeBase.Customization.Oem.OemFilePath);
            Crash.CrashCustom.ProductName = Evsatro.Utilities.ProductOEMCustomization.Name;
            Crash.CrashCustom.ProductLogo = Evsatro.Utilities.ProductOEMCustomization.FormIcon.ToBitmap();
            Crash.CrashCustom.SupportContact = oEMCustomization.ContactSupportUrl;
            Crash.CrashCustom.CrashExtraFiles = new MasterToolExtraFiles();
            Crash.CrashCustom.ApplicationPath = Application.ExecutablePath;
            Crash.CrashCustom.AddExceptionToShowAsMessage(typeof(UnauthorizedAccessException));
            Crash.CrashCustom.AddExceptionToShowAsMessage(typeof(PELTELOR.ElreVia.Core.Online.DeviceNotConnectedException));
            Crash.CrashCustom.AddExceptionToShowAsMessage(typeof(ExternalException));
            Crash.CrashCustom.AddExceptionToShowAsMessage(typeof(PELTELOR.ElreVia.Core.CancelledByUserException));
            Crash.CrashCustom.AddExceptionToShowAsMessage(typeof(PELTELOR.ElreVia.Core.Online.GWNotConnectedException));
            Crash.CrashCustom.AddExceptionToShowAsMessage(typeof(PELTELOR.ElreVia.UserManagement.PermissionNotGrantedException));
        }

        /// <summary>
        /// Subscribed to the frame form in RunUI, so the sender is that form.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            var form = sender as Form;
            form.Activate();// In win10 a form opened from a splash would not be focused, making the user have to click before interacting.
        }

        /// <summary>
        /// Raised by the engine once the UI is ready: a file path given on the command line is
        /// opened through the open command as its only argument, and the splash is closed in either
        /// case.
        /// </summary>
        private void Engine_UIReady()
        {
            if (ProductCommandLine.OptionFilePath != null)
            {
                var commandArguments = new[] { ProductCommandLine.OptionFilePath };
                AP.CommandMgr.ExecuteCommand(CodeBase.Guids.CommandGuids.OpenCommandGuid, commandArguments);
            }
            Splasher.Close();
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Only general exceptions are needed here")]
        private bool SetActiveProfile()
        {
            var profileName = CodeBase.ProductDef.ProfileName;
            try
            {
                _componentManager.ActiveProfileName = profileName;
            }
            catch
            {
                Splasher.Close();
                string format = Evsatro.Resources.Strings.Program_ProfileError;
                string text = string.Format(CultureInfo.InvariantCulture, format, profileName);
                MessageBox.Show(
                    text,
                    MasterTool.Strings.Strings.ErrorCaption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on the worker thread in the windowed path and directly in the console path. When
        /// plug-in cache initialization reports that a reboot is needed, the application is
        /// relaunched and Exit(0) ends the whole process, even from the worker thread.
        /// </summary>
        private void InitializeComponentManager()
        {
            Splasher.SetStatusInfo(Evsatro.Resources.Strings.Program_InitializingComponentManager, 0, 1);
            this._componentManager = new ComponentManager5();
            _componentManager.InitializePlugInCache(OnInitializePluginCache,
                new LicensingInitializationReporter(), out bool needReboot);
            DebugLogging.AttachSystemInstanceEvents();

            // This is the only situation where a reboot is necessary.
            if (needReboot)
            {
                ReloadApplication();
                Exit(0);
            }
        }

        private void OnInitializePluginCache(string fileName, int currentPlugin, int totalPlugins)
        {
            Splasher.SetStatusInfo(Evsatro.Resources.Strings.Program_InitPluginCache, currentPlugin, totalPlugins);
        }

        /// <summary>
        /// A null plug-in name gives an empty title in the "loading" status text; the counters
        /// drive the splash progress.
        /// </summary>
        private void OnCreateSystemInstances(PlugInName name, Guid typeGuid, int currentType, int totalTypes)
        {
            string plugInTitle = string.Empty;
            if (name != null)
            {
                plugInTitle = this._componentManager.PlugInCache.GetPlugInInformation(name).Title;
            }
            Splasher.SetStatusInfo(string.Format(CultureInfo.InvariantCulture, Evsatro.Resources.Strings.Program_Loading, plugInTitle), currentType, totalTypes);
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ComponentManager.Singleton.NotifyUnhandledException(e);
        }

        private void OnUnhandledExceptionNoUI(object sender, UnhandledExceptionEventArgs e)
        {
            ComponentManager.Singleton.NotifyUnhandledException(e);
            Exit(1);
        }

        /// <summary>
        /// Resolves assemblies from a layout of the form &lt;binaries&gt;\&lt;arch
        /// folder&gt;\&lt;name&gt;\&lt;version&gt;__&lt;token&gt;\&lt;name&gt;.dll.
        /// </summary>
        private class AssemblyResolver
        {
            private const string LacBinArchtectMsilSubFolder = "GAC_MSIL";
            private const string LacBinArchtect32SubFolder = "GAC_32";
            private const string LacBinArchtect64SubFolder = "GAC_64";

            /// <summary>
            /// Built once on first use. ProcessorArchitecture.None probes the MSIL folder and then
            /// the folder for the current process bitness; MSIL, X86 and Amd64 probe one folder
            /// each. Any other architecture has no entry, so resolution returns null.
            /// </summary>
            private static readonly Lazy<Dictionary<ProcessorArchitecture, string[]>> LazyArchitectSubFoldersByProcessor
                = new Lazy<Dictionary<ProcessorArchitecture, string[]>>(() =>
                {
                    var archLac = Environment.Is64BitProcess ? LacBinArchtect64SubFolder : LacBinArchtect32SubFolder;
                    var archFoldersByProc =
                        new Dictionary<ProcessorArchitecture, string[]>();

                    Arch(ProcessorArchitecture.None, new[] { LacBinArchtectMsilSubFolder, archLac });
                    Arch(ProcessorArchitecture.MSIL, new[] { LacBinArchtectMsilSubFolder });
                    Arch(ProcessorArchitecture.X86, new[] { LacBinArchtect32SubFolder });
                    Arch(ProcessorArchitecture.Amd64, new[] { LacBinArchtect64SubFolder });

                    return archFoldersByProc;

                    void Arch(
                        ProcessorArchitecture proc,
                        string[] folders)
                    {
                        archFoldersByProc[proc] = folders;
                    };
                });

            /// <summary>
            /// Read from ProductDef on every access, so it reflects the product setup done in Main
            /// before any resolution.
            /// </summary>
            public static String LacBinariesFolder => CodeBase.ProductDef.LacBinaries;

            public Assembly TryResolve(String fullName)
            {
                var assemblyName = new AssemblyName(fullName);
                var dllName = assemblyName.Name + @".dll";
                return TryResolveLacBinaries(assemblyName, dllName);
            }

            /// <summary>
            /// Returns null when the file is absent; otherwise LoadFile loads the assembly from
            /// that exact path.
            /// </summary>
            private static Assembly TryLoadAssembly(string assemblyFilePath)
            {
                if (!File.Exists(assemblyFilePath))
                    return null;

                return Assembly.LoadFile(assemblyFilePath);
            }

            private static Assembly TryResolveLacBinaries(
                AssemblyName assemblyName,
                String assemblyFileName)
            {
                // Filter assemblies that are nor loaded into CDS
                if(PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton != null || !string.IsNullOrWhiteSpace(assemblyName.CultureName))
                {
                    return null;
                }

                // Get full path for LAC binaries
                var publicKeyToken = BitConverter.ToString(assemblyName.GetPublicKeyToken() ?? new byte[0]).Replace("-", string.Empty);
                if (string.IsNullOrWhiteSpace(publicKeyToken))
                    return null;

                if (!LazyArchitectSubFoldersByProcessor.Value.TryGetValue(assemblyName.ProcessorArchitecture, out var archSubFolders))
                    return null;

                var relativeFilePath = Path.Combine(
                    assemblyName.Name,
                    $"{assemblyName.Version}__{publicKeyToken}",
                    assemblyFileName);

                string GetFilePath(string architectFolder)
                    => Path.Combine(
                        LacBinariesFolder,
                        architectFolder,
                        relativeFilePath);

                // The query is lazy, so FirstOrDefault stops at the first folder whose file exists
                // and loads; later folders are not probed.
                return archSubFolders
                    .Select(archSubFolder => new
                    {
                        archSubFolder,
                        assemblyFilePath = GetFilePath(archSubFolder)
                    })
                    .Select(_ => new { _, assemblyFile = TryLoadAssembly(_.assemblyFilePath) })
                    .Where(_ => _.assemblyFile != null)
                    .Select(_ => _.assemblyFile)
                    .FirstOrDefault();
            }
        }
    }

    /// <summary>
    /// Layout for the splash screen: pixel positions of each text and of the progress bar on the
    /// background image. The four text colors default to white, an unset ProgressBarColor stays
    /// Color.Empty, and StretchBackgroundImage defaults to false.
    /// </summary>
    public class SplashOptions
    {        
        public Point CurrentJobLocation { get; set; }

        public Color CurrentJobForeColor { get; set; } = Color.White;

        public Point ProgressBarLocation { get; set; }

        public Color ProgressBarColor { get; set; }

        public Point ModelLocation { get; set; }

        public Color ModelForeColor { get; set; } = Color.White;

        public Point LicenseInfoLocation { get; set; }

        public Color LicenseInfoForeColor { get; set; } = Color.White;

        public Point VersionLocation { get; set; }

        public Color VersionForeColor { get; set; } = Color.White;

        public Bitmap BackgroundImage { get; set; }

        public bool StretchBackgroundImage { get; set; }

        public Icon FormIcon { get; set; }

        public string FormTextName { get; set; }
    }
}
