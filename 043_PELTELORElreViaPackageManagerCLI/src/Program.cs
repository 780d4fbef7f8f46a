/*
 * Command-line package manager that installs, uninstalls, packs, signs, validates and checksums
 * packages, and moves the package database to an additional root folder. A first run without a
 * bootstrap file acts as launcher: it starts a copy of itself with a fresh temporary bootstrap
 * file and waits. It then replays the source;destination copy and move pairs that the worker
 * appended to that file, rolling back by rerunning with --rollback when a step fails. The worker
 * parses the options, brings up the component manager and package engine, runs the first action
 * that matches and reports through a shared Output object. Progress and exception events from
 * installation contexts go to that output and can be cancelled through a polled cancel file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Xml.Schema;
using PELTELOR.ElreVia.PackageManagerCLI.Properties;

namespace PELTELOR.ElreVia.PackageManagerCLI
{
	/// <summary>
	/// All state lives in static fields, so each process runs one command, and its event handlers
	/// and helpers share the output, the cancel file and the last logged exception.
	/// </summary>
	internal class Program
	{		
		/// <summary>
		/// Class ids passed to the component manager's CreateInstance and TryCreateInstance calls
		/// for the frame, the accepted-signature service, the migration service and the reference
		/// checker.
		/// </summary>
		static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
		static readonly Guid GUID_ACCEPTED_PACK_SIGN_SERVICE = new Guid("{BF8B1FDE-8F98-446C-A899-506B7148FE5A}");
		/// <summary>
		/// Package id that marks the compatibility package among the installed packages during
		/// backup and uninstall.
		/// </summary>
		static readonly Guid GUID_COMPATIBILITY_PACKAGE = new Guid("{2AA2AE82-3AF4-4B69-81F1-02FF88EB8867}");
		static readonly Guid GUID_PACKAGE_MIGRATION = new Guid("{54201309-2623-427F-AE60-643C88FD34D6}");
		static readonly Guid GUID_PACKAGE_REFERENCE_CHECKER = new Guid("{F774B3F5-A88A-4F1D-B715-8C5B63DF4731}");

		/// <summary>
		/// Option and switch names kept as constants because they are both parsed and inserted into
		/// usage error texts.
		/// </summary>
		const string Option_OptimizeAll = "optimizeAll";
		const string Option_GeneratePlugInInfo = "generatePlugInInfo";
		const string Option_GenerateSourceChecksums = "generateSourceChecksums";
		const string Switch_OmitTypeInformation = "omitTypeInformation";

		/// <summary>
		/// The exception last reported by OnLogItemException; the final catch in RunPackageManager
		/// compares against it by reference so an error the engine already logged is not written a
		/// second time.
		/// </summary>
		static Exception s_loggedException	= null;
		/// <summary>
		/// Created once in RunPackageManager after the early option reads; the action methods and
		/// event handlers write through it, so they must not run before it is set.
		/// </summary>
		static Output s_output				= null;
		/// <summary>
		/// Path from --cancelFile; null turns every ShouldCancel check into false.
		/// </summary>
		static string s_cancelFile			= null;
	    
		
        /// <summary>
        /// Native calls used to hide this process's console window for --noConsole and in the
        /// plug-in cache mode.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// ShowWindow command values: 0 hides the window, 5 shows it.
        /// </summary>
        const int SW_HIDE = 0;
        const int SW_SHOW = 5;

		/// <summary>
		/// Entry point. Without a --bootstrapfile value this process is the launcher: it runs the
		/// IPMCLI.exe file beside it with -cdi, waits, and returns ExecuteSelfCall's result. With a
		/// value it is the worker and does the actual work in RunPackageManager.
		/// </summary>
		[STAThread]
		static int Main()
        {
            // The raw command line minus the executable is searched with the local substring
            // helpers rather than the CommandLine class.
            string args = CommandLineWithoutExeName;
            // Hidden before any other work when --noConsole appears anywhere in the arguments.
            if (ContainsSwitch(args, "noConsole"))
                ShowWindow(GetConsoleWindow(), SW_HIDE);

            // An empty value counts as absent, so --bootstrapfile="" also takes the launcher path.
            if (string.IsNullOrEmpty(GetOptionValue(args, "bootstrapfile")))
            {
                // Only the completion of this helper is awaited; its exit code plays no part in
                // the result.
                Process pSelf = new Process()
                {
                    StartInfo = new ProcessStartInfo()
                    {
                        Verb = "runas",
                        FileName = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "IPMCLI.exe"),
                        Arguments = $"-cdi",
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        RedirectStandardError = true,
                        RedirectStandardOutput = true,
                        WindowStyle = ProcessWindowStyle.Hidden
                    }
                };
                pSelf.Start();
                pSelf.WaitForExit();
                
                return ExecuteSelfCall();
            }
            else
            {
                return RunPackageManager();
            }                  
        }
        

        /// <summary>
        /// Worker entry: reads every option, validates them in a fixed order, starts the component
        /// manager and package engine, and dispatches to one action. Exit codes are 0 on success, 1
        /// on failure, 2 when the package was already installed, 3 when an installation callback
        /// vetoed, and 255 for usage errors. A failed profile check turns the result of a completed
        /// action into 1.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Should be resolved with CDS-77536")]
        static int RunPackageManager()
        { 
            CommandLine commandLine = new CommandLine();

            // Migration replaces any --additionalfolder value with the migration target.
            var additionalFolder    = commandLine.GetOptionValue(stOption: "additionalfolder");
            bool isMigratingToAF    = false;

            var migToAddFolder      = commandLine.GetOptionValue("migrateToAdditionalFolder");
            isMigratingToAF         = !string.IsNullOrEmpty(migToAddFolder);
            // A migration target that already exists ends the run with 1 before anything else
            // happens, so migration only goes into a new folder. The plug-in cache file computed
            // for that folder is then deleted.
            if (isMigratingToAF)
            {          
                if (LongPathDirectory.Exists(migToAddFolder))
                {
                    return 1;
                }
                additionalFolder = migToAddFolder;
                DeletePluginCache(additionalFolder);
            }
            
			// Mode used by MakeSurePlugInCacheExists: this process only sets the additional root,
			// builds the plug-in cache and exits with 0, without creating the Output object or
			// checking a profile.
			if ( commandLine.ContainsSwitch(stSwitch: "makeSurePlugInCacheExists") )
			{
			    nint hWnd = GetConsoleWindow();

                int setResult = SetAdditionalFolder(additionalFolder);
                if (setResult != 0)
                {
                    return setResult;
                }

                ShowWindow(hWnd, SW_HIDE);

                // The constructed object is not kept; the following calls go through
                // ComponentManager.Singleton.
                new ComponentManager();
				ComponentManager.Singleton.InitializePlugInCache( callback : null );

				return 0;
			}
			
			var progressFile	= commandLine.GetOptionValue(stOption: "progressFile");
			var logFile			= commandLine.GetOptionValue(stOption: "logFile");
			
			bool bVerbose		= commandLine.ContainsSwitch(stSwitch: "verbose");

			// Output must exist before the banner and before any later error handling or event
			// handler writes to it.
			s_output		= new Output(progressFilePath: progressFile, logFilePath: logFile, bVerbose: bVerbose);
			s_cancelFile	= commandLine.GetOptionValue(stOption: "cancelFile");
			
			s_output.WriteInfo();
			s_output.WriteInfo(stInfo: ( (AssemblyTitleAttribute  ) Attribute.GetCustomAttribute(element : Assembly.GetExecutingAssembly(),attributeType : typeof( AssemblyTitleAttribute   ), inherit : false ) ).Title    );
			s_output.WriteInfo(stInfo: ( (AssemblyCopyrightAttribute  ) Attribute.GetCustomAttribute(element : Assembly.GetExecutingAssembly(),attributeType : typeof( AssemblyCopyrightAttribute   ), inherit : false ) ).Copyright);
			s_output.WriteInfo();
			
			var stProfile	= commandLine.GetOptionValue(stOption: "profile");
			var stCulture	= commandLine.GetOptionValue(stOption: "culture");
			var install		= commandLine.GetOptionValue(stOption: "install");
			var uninstall	= commandLine.GetOptionValue(stOption: "uninstall");
			var uninstallAll= commandLine.ContainsSwitch(stSwitch: "uninstallAll");
			var components	= commandLine.GetOptionValue(stOption: "components");
			var profiles	= commandLine.GetOptionValue(stOption: "targetProfiles");
			var directories	= commandLine.GetOptionValue(stOption: "targetDirectories");
            var create      = commandLine.GetOptionValue(stOption: "createPackageArchive");
            var optimizeAll = commandLine.GetOptionValue(Option_OptimizeAll);
            // The optimizeAll path doubles as the default for both generate options: plug-in info
            // goes to its directory and checksums are built from the file itself. For example
            // --optimizeAll="D:\pkg\manifest.xml" yields pluginInfo D:\pkg, checksums
            // D:\pkg\manifest.xml and generateInfo true.
            var pluginInfo  = commandLine.GetOptionValue(Option_GeneratePlugInInfo) ?? LongPath.GetDirectoryName(optimizeAll);
            var checksums   = commandLine.GetOptionValue(Option_GenerateSourceChecksums) ?? optimizeAll;
            var generateInfo= optimizeAll != null || pluginInfo != null || checksums != null;
			
			var productPathComponent= commandLine.GetOptionValue(stOption: "productPathComponent");
			var bHideInUI			= commandLine.ContainsSwitch(stSwitch: "hideInUI");
			var bInternalMode		= commandLine.ContainsSwitch(stSwitch: "internalMode");
			var bAvoidDeferredInstall= commandLine.ContainsSwitch(stSwitch: "avoidDeferredInstall");
			var bSuppressReferenceInstallation= commandLine.ContainsSwitch(stSwitch: "supressReferenceInstallation");
            var bOmitTypeInformation= commandLine.ContainsSwitch(stSwitch: Switch_OmitTypeInformation);

            var installAllFolder    = commandLine.GetOptionValue(stOption: "installAll");

            var prodSignFilePath    = commandLine.GetOptionValue(stOption: "acceptedPackageSignatures");

            var compatPackBackupPath = commandLine.GetOptionValue(stOption: "backupAndUninstallCompatibilityPackage");

            var signPackageFile     = commandLine.GetOptionValue(stOption: "signPackage");
            var pkcs12file          = commandLine.GetOptionValue(stOption: "pkcs12Path");
            var pkcs12password      = commandLine.GetOptionValue(stOption: "pkcs12Passwd");
            var tsaTimestampService = commandLine.GetOptionValue(stOption: "tsaTimestampServiceUrl");
            var bEnforceValidSignature = commandLine.ContainsSwitch(stSwitch: "enforceValidSignature");
            var validateSignatureFile= commandLine.GetOptionValue(stOption: "validateSignature");
            var bootStrapFilePath   = commandLine.GetOptionValue(stOption: "bootstrapfile");
            var rollback            = commandLine.ContainsSwitch(stSwitch: "rollback");

            // Counts the mutually exclusive actions. Signing, validation, migration and
            // compatibility backup are not counted, so they can be combined with one of these, and
            // the dispatch order further down decides which runs. Example: --install plus
            // --uninstallAll gives 2, and the install message is reported.
            int nActionCount        = (new[] { install != null, installAllFolder != null, uninstall != null
                                    , uninstallAll, create != null, generateInfo }).Count(b => b);

			// Applied to this thread's UI culture before the other checks; an unknown name returns
			// 255 with the culture error text and the exception message.
			if (stCulture != null)
			{
				try
				{
					Thread.CurrentThread.CurrentUICulture	= new System.Globalization.CultureInfo(stCulture);
				}
				catch (Exception ex)
				{
					return Usage(string.Format(Properties.Resources.InvalidCommandLineOptionCulture, ex.Message));
				}
			}
			
			// A profile is required for every action.
			if (stProfile == null)
			{
				return Usage(Properties.Resources.MissingCommandLineOptionProfile);
			}
			// At least one action must be present, counting the uncounted ones as well.
			if( nActionCount == 0 && signPackageFile == null && validateSignatureFile == null && !isMigratingToAF && compatPackBackupPath == null )
			{
				return Usage(Properties.Resources.AtLeastOneOfInstallUninstallUninstallAllRequired);
			}
			// With two or more counted actions, the message names the first one set in this order.
			if( nActionCount > 1 )
			{
				if (install != null)
					return Usage(Properties.Resources.InstallAndAnotherActionSpecified);
                if (!String.IsNullOrEmpty(installAllFolder))
                    return Usage(Properties.Resources.InstallAllAndAnotherActionSpecified);
				if (uninstall != null)
					return Usage(Properties.Resources.UninstallAndAnotherActionSpecified);
				if (uninstallAll)
					return Usage(Properties.Resources.UninstallAllAndAnotherActionSpecified);
                if (create != null)
                    return Usage(Properties.Resources.CreatePackageArchiveAndAnotherActionSpecified);
                if (generateInfo)
                    return Usage(Properties.Resources.GeneratePlugInInfoAndAnotherActionSpecified);
			}

            // Plug-in info needs an existing folder, and omitTypeInformation is only accepted
            // together with a plug-in info target, which optimizeAll also supplies.
            if (pluginInfo != null && !Directory.Exists(pluginInfo))
            {
                return Usage(string.Format(Properties.Resources.Option_0_FolderDoesNotExist_1, Option_GeneratePlugInInfo, pluginInfo));
            }
            if( bOmitTypeInformation && pluginInfo == null )
                return Usage(String.Format(Properties.Resources.Switch_0_CanOnlyBeUsedWithOption_1, Switch_OmitTypeInformation, Option_GeneratePlugInInfo));

            // The worker needs an existing bootstrap file; the launcher creates it as an empty
            // temporary file before starting this process.
            if (!LongPathFile.Exists(bootStrapFilePath))
            {
                return Usage(Properties.Resources.BootStrapFileDoesNotExist);
            }

            #region Option and parameter Checkups

            // The path is handed to the component manager before any instance of it is created.
            ComponentManager.SetBootStrapFilePath(bootStrapFilePath);

            Guid uninstallPackage   = Guid.Empty;
            Version uninstallPackageVersion = null;
            if (!String.IsNullOrEmpty(installAllFolder) && !LongPathDirectory.Exists(installAllFolder))
            {
                return Usage(string.Format(Properties.Resources.InstallAllFolderDoesNotExist, installAllFolder));
            }
            // Format is id;version with a non-empty version part, such as "<id>;1.2.3". A bad Guid
            // or Version is swallowed and reported as the uninstall usage error.
            if (uninstall != null)
			{
				bool	bNok	= true;
				var firstIdx = uninstall.IndexOf(';');
				if (firstIdx >= 0 && firstIdx+1 < uninstall.Length)
				{
					string	guid	= uninstall.Substring(startIndex: 0, length: firstIdx);
					string	version	= uninstall.Substring(startIndex: firstIdx+1);
					try
					{
						uninstallPackage		= new Guid(guid);
						uninstallPackageVersion	= new Version(version);

						bNok	= false;
					}
					catch
					{}
				}
				
				if (bNok)
				{
					return Usage(Properties.Resources.InvalidCommandLineOptionUninstall);
				}	
			}

			int[] apoComponents	= null;
			// Components apply only to --install. "complete" and "typical" become the markers -1
			// and -2 that InstallOnly checks. Anything else is a ';' list of integer ids, so "3;5"
			// becomes [3, 5], and one non-integer entry rejects the whole option.
			if (components != null)
			{
				if (install == null)
				{
					return Usage(Properties.Resources.CannotUseCommandLineOptionComponents);
				}
				switch (components)
				{
				case "complete":
					apoComponents	= new int[] {-1};
					break;
				case "typical":
					apoComponents	= new int[] {-2};
					break;
				default:
					{
						string[]	components_strs	= components.Split(';');
						apoComponents				= new int[components_strs.Length];
						for (int i = 0; i < components_strs.Length; ++i)
						{
							if (false == int.TryParse(components_strs[i], out apoComponents[i]))
							{
								return Usage(Properties.Resources.InvalidCommandLineOptionComponents);
							}
						}
					}
					break;
				}
			}

			string[]	apstrTargetProfiles	= null;
			// Target profiles are a ';' list and are accepted with --install or --installAll.
			if (profiles != null)
			{
				if (install == null && installAllFolder == null)
				{
					return Usage(Properties.Resources.CannotUseCommandLineOptionTargetProfiles);
				}
				apstrTargetProfiles				= profiles.Split(';');
			}

			Dictionary<int, string>	apoTargetDirectories	= null;
			// Each ';' entry is id=path with an integer id and a non-empty path, so
			// "1=C:\A;2=D:\B" becomes {1: C:\A, 2: D:\B}. A repeated id keeps its last path, and
			// the dictionary is created lazily on the first entry that has text after '='.
			if (directories != null)
			{
				if (install == null)
				{
					return Usage(Properties.Resources.CannotUseCommandLineOptionTargetDirectories);
				}

				string[]	targets_strs	= directories.Split(';');
				foreach (string target_str in targets_strs)
				{
					bool	bNok	= true;
					var firstIdx = target_str.IndexOf('=');
					if (firstIdx >= 0 && firstIdx+1 < target_str.Length)
					{
						string	id		= target_str.Substring(startIndex: 0, length: firstIdx);
						string	value	= target_str.Substring(startIndex: firstIdx+1);
						try
						{
							if (apoTargetDirectories == null)
								apoTargetDirectories	= new Dictionary<int, string>();
							apoTargetDirectories[int.Parse(id)]	= value;

							bNok	= false;
						}
						catch
						{}
					}
					
					if (bNok)
					{
						return Usage(Properties.Resources.InvalidCommandLineOptionTargetDirectories);
					}
				}
			}

			string packageDirectory		= null;
			string targetFilename		= null;
			// Needs exactly two ';' parts: an existing package directory and a target file name.
			// The DirectoryNotFoundException is caught locally and becomes the usage error.
			if (create != null)
			{
				var creates= create.Split(';');
				bool bNok	= true;
				if (creates != null && creates.Length == 2)
				{
					try
					{
						packageDirectory	= creates[0];
                        if (!LongPathDirectory.Exists(packageDirectory))
                            throw new DirectoryNotFoundException(packageDirectory);

						targetFilename= creates[1];
						bNok		= false;
					}
					catch
					{}
				}
				
				if (bNok)
				{
					return Usage(Properties.Resources.InvalidCommandLineOptionCreatePackageArchive);
				}	
			}

			// The sign target may be a file or a directory at this point; SignPackage later
			// rejects anything without the .package extension. A missing path throws instead of
			// returning a usage code, and both a PKCS#12 file and a password are required.
			if (!string.IsNullOrEmpty(signPackageFile))
			{
				if (false == LongPathFile.Exists(signPackageFile) && false == LongPathDirectory.Exists(signPackageFile))
					throw new FileNotFoundException(signPackageFile);
				if (string.IsNullOrEmpty(pkcs12file))
					return Usage(Properties.Resources.InvalidCommandLineOptionPkcs12);
				if (string.IsNullOrEmpty(pkcs12password))
					return Usage(Properties.Resources.InvalidCommandLineOptionPassword);
			}

			// The file to validate must exist; a missing one throws.
			if (!string.IsNullOrEmpty(validateSignatureFile))
			{
				if (!LongPathFile.Exists(validateSignatureFile))
					throw new FileNotFoundException(validateSignatureFile);
			}
			#endregion

			#region Read Product path component

			// Fallback product path component passed to engine6.Initialize when none is given.
			if (productPathComponent == null)
				productPathComponent	= "ELREVIA";

			#endregion

			// Temporary compatibility package path created during migration; the finally block
			// deletes it.
			string stCompatibilityPackagePath = null;
			try
			{
				s_output.WriteProgress(text: Properties.Resources.Initializing);

                // The additional root must be set before the plug-in cache child runs and before
                // the component manager is created.
                int setResult = SetAdditionalFolder(additionalFolder);
                if (setResult != 0)
                {
                    return setResult;
                }

                // Runs a child with --makeSurePlugInCacheExists and waits, so the cache exists
                // before this process initializes its own.
                MakeSurePlugInCacheExists(additionalFolder);

                new ComponentManager();
                // Migration backs up and uninstalls the compatibility package in a child and
                // copies PackageDB before the plug-in cache and system instances are set up.
                if (isMigratingToAF)
                {
                    PrepareMigrationToAdditionalFolder(stProfile, out stCompatibilityPackagePath);
                }

                ComponentManager.Singleton.InitializePlugInCache(callback: null);

				// The profile name must be set before system instances are created and the profile
				// is checked.
				ComponentManager.Singleton.ActiveProfileName	= stProfile;
				ComponentManager.Singleton.CreateSystemInstances( callback : null );

				var engine6	= SystemInstances.Engine as IEngine6;
				if (engine6 == null)
				{
					return Usage(Properties.Resources.IEngine6Required);
				}
				var checkProfileReporter	= new CheckProfileReporter();
				// A failed profile check does not stop the run; it is kept as 1 and overrides the
				// action's result at each return below.
				int	nCheckProfileResult		= ComponentManager.Singleton.CheckProfile(ComponentManager.Singleton.ActiveProfile, checkProfileReporter) ? 0 : 1;

				engine6.Initialize(productPathComponent);
				
				// The engine gets a frame instance created from the frame class id before any
				// package work.
				SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);

				// The accepted-signature service is required even when no accepted list is given,
				// because LoadOnly and VerifyPackage receive it.
				var apsService = ComponentManager.Singleton.TryCreateInstance<IAcceptedPackageSignatureService>(GUID_ACCEPTED_PACK_SIGN_SERVICE);
				if( apsService == null )
				{
					return Usage(Properties.Resources.IAcceptedPackageSignatureServiceRequired);
				}
				IAcceptedPackageSignature[] acceptedPackageSignatures = null;
				// An accepted-signatures file is read through the service. A missing file or a
				// null result is a usage error, while a null list means no accepted-signature
				// matching takes place.
				if (!string.IsNullOrEmpty(prodSignFilePath))
				{
					if( !LongPathFile.Exists(prodSignFilePath) )
					{
						return Usage(Properties.Resources.AcceptedPackageSignaturesFileNotFound);
					}
					using (var stream = LongPathFile.Open(prodSignFilePath, FileMode.Open, FileAccess.Read, FileShare.Read, 1024, FileOptions.None))
						acceptedPackageSignatures	= apsService.DeserializeArray(stream);
					if( acceptedPackageSignatures == null )
					{
						return Usage(Properties.Resources.AcceptedPackageSignaturesNotLoaded);
					}
				}

				// All actions need version 13 of the engine interface; the narrower methods below
				// accept it through their parameter types.
				var packageEngine	= ComponentManager.Singleton.TryGetSystemInstance<IPackageEngine13>();
				if (packageEngine == null)
				{
					return Usage(Properties.Resources.IPackageEngine13Required);
				}

				IPackageMigrationService packageMigrationService = null;
				// The migration service is only created when migration or compatibility backup
				// will use it; otherwise it stays null.
				if ( isMigratingToAF || !String.IsNullOrEmpty(compatPackBackupPath) )
				{
                    packageMigrationService = ComponentManager.Singleton.CreateInstance<IPackageMigrationService>(GUID_PACKAGE_MIGRATION);
                    if (packageMigrationService == null)
                        return Usage(Properties.Resources.IPackageMigrationRequired);
				}

				int	nResult	= 0;
				// Install loads and, if asked, verifies the package, then checks signed references
				// when signatures are enforced and reference installation is not suppressed, then
				// installs. The stream from LoadOnly stays open through installation and is
				// disposed here.
				if (install != null)
				{
					Stream packageStream = null;
					try
					{
						nResult	= LoadOnly(packageEngine, apsService, install, bEnforceValidSignature, acceptedPackageSignatures, out packageStream, out IPackage package);
						if( nResult == 0 && !bSuppressReferenceInstallation && bEnforceValidSignature )
						{
							nResult	= VerifyReferencedPackages(packageEngine, apsService, package, install, acceptedPackageSignatures);
						}
						if( nResult == 0 )
						{
							nResult	= InstallOnly(packageEngine, package, install, apoComponents, apstrTargetProfiles, apoTargetDirectories, bHideInUI, bInternalMode, bAvoidDeferredInstall, bSuppressReferenceInstallation, rollback, false);
						}
					}
					finally
					{
						if (packageStream != null)
							packageStream.Dispose();
					}

					return nCheckProfileResult == 1 ? nCheckProfileResult : nResult;
				}

			    // When an uncounted action (sign, validate, backup, migration) is combined with a
			    // counted one, the earlier branch in this chain wins and the rest are ignored.
			    if (installAllFolder != null)
			    {
			        nResult = InstallAll(installAllFolder, apstrTargetProfiles, packageEngine, apsService, bHideInUI, bInternalMode, bAvoidDeferredInstall, bSuppressReferenceInstallation, bEnforceValidSignature, acceptedPackageSignatures, rollback);
			        return nCheckProfileResult == 1 ? nCheckProfileResult : nResult;
			    }

			    if (uninstall != null)
				{
					nResult	= Uninstall(packageEngine, uninstallPackage, uninstallPackageVersion, bSuppressReferenceInstallation);
				    return nCheckProfileResult == 1 ? nCheckProfileResult : nResult;
				}
				else if (uninstallAll)
				{
					nResult	= UninstallAll(packageEngine);
				    return nCheckProfileResult == 1 ? nCheckProfileResult : nResult;
				}
				else if (create != null)
				{
					nResult	= CreatePackageArchive(packageEngine, packageDirectory, targetFilename);
				    return nCheckProfileResult == 1 ? nCheckProfileResult : nResult;
				}
				else if (generateInfo)
				{
					// Both generators ignore null or empty paths, so either one can be skipped.
					// Their own results are not used, and the exit code is 0 unless the profile
					// check failed.
					GeneratePlugInInfoFile(pluginInfo, bOmitTypeInformation);
					GenerateSourceChecksums(checksums, packageEngine);
				    return nCheckProfileResult == 1 ? nCheckProfileResult : 0;
				}
				else if (!string.IsNullOrEmpty(signPackageFile))
				{
					nResult	= SignPackage(packageEngine, signPackageFile, pkcs12file, pkcs12password, tsaTimestampService);
				    return nCheckProfileResult == 1 ? nCheckProfileResult : nResult;
				}
				else if (!string.IsNullOrEmpty(validateSignatureFile))
				{
				    // Success needs the state to be exactly Valid|Verified, an end-entity
				    // certificate, a real timestamp response time and a timestamp certificate. Any
				    // other outcome throws, and the catch below turns that into exit code 1 with
				    // the message.
				    if (packageEngine.VerifyPackageFile(validateSignatureFile, out X509Certificate2 eeCert, out DateTime tsaResponseTime, out X509Certificate2 tsaCert) == (SignatureVerificationStates.Valid | SignatureVerificationStates.Verified) && false == (eeCert == null))
				    {
				        if (tsaResponseTime != default(DateTime) && tsaResponseTime != DateTime.MinValue && tsaCert != null)
				        {
				            nResult = 0;
				        }
				        else
				        {
                            throw new InvalidOperationException(Properties.Resources.ValidateSignatureFailed);
				        }
				    }
				    else
				    {
				        throw new InvalidOperationException(Properties.Resources.ValidateSignatureFailed);
				    }

				    return nCheckProfileResult == 1 ? nCheckProfileResult : nResult;
				}
			    else if (compatPackBackupPath != null)
			    {
			        // Looks for installed packages with the compatibility package id. With one, it
			        // is backed up to the given path and uninstalled only if the backup reports
			        // success. With none the result stays 0, and with more than one it throws.
			        var compatPacks = packageEngine.GetInstalledPackages().Where(p => p.Id == GUID_COMPATIBILITY_PACKAGE).ToArray();
			        if (compatPacks != null)
			        {
			            if (compatPacks.Length == 1)
			            {
			                var compatPack = compatPacks[0];
			                if( packageMigrationService.BackupPackageFile(compatPack.Id, compatPack.Version, compatPackBackupPath) )
                                nResult = Uninstall(packageEngine, compatPack.Id, compatPack.Version, bSuppressReferenceInstallation);
                        }
			            else if (compatPacks.Length > 1)
			                throw new InvalidOperationException(Properties.Resources.BackupAndUninstallMoreThanOneCompatibilityPackage);
			        }
			        return nCheckProfileResult == 1 ? nCheckProfileResult : nResult;
			    }
                else if (isMigratingToAF)
			    {
                    // After the service migrates, FinishMigrationToAdditionalFolder reinstalls the
                    // backed-up compatibility package in a child process.
                    packageMigrationService.MigrateToAdditionalFolder();

			        FinishMigrationToAdditionalFolder(stProfile, stCompatibilityPackagePath);
			        nResult = 0;
			        return nCheckProfileResult == 1 ? nCheckProfileResult : nResult;
			    }
			    return nCheckProfileResult;
			}
			catch (Exception ex)
			{
				// An exception already written by OnLogItemException is not repeated; every
				// exception that reaches here ends the run with 1.
				if (ex != s_loggedException)
				{
					s_output.WriteError(message: ex.Message);
				}
				return 1;
			}
			finally
			{
				// Shutdown runs after every outcome, including the usage returns inside the try,
				// and its errors are swallowed so they cannot replace the exit code.
				try
				{
					SystemInstances.Engine.Shutdown();
				}
				catch
				{
					
				}

				try
				{
                    // Removes the temporary compatibility package file created by
                    // PrepareMigrationToAdditionalFolder.
                    if (!string.IsNullOrEmpty(stCompatibilityPackagePath) )
                        LongPathFile.SafeDeleteFile(stCompatibilityPackagePath);
				}
				catch
				{
				    // ignore exceptions at this point a message could be shown to the user after the temp file could not be deleted
				}
			}
		}

		/// <summary>
		/// Writes info.xml for the plug-ins in the given folder; a null or empty folder does
		/// nothing.
		/// </summary>
		private static void GeneratePlugInInfoFile(string pluginsDir, bool omitTypeInformation)
		{
            if (!string.IsNullOrEmpty(pluginsDir))
        				ComponentManager.Singleton.GeneratePlugInInfoFile( pluginsDir: pluginsDir, file: "info.xml", omitTypeInfoElement: omitTypeInformation);
		}

		/// <summary>
		/// Builds package.checksums next to a manifest, which is loaded without any signature
		/// check. Each component becomes Component(Id, Name) holding an Items element with one Item
		/// per File, PlugIn or AssemblyReference item, carrying its kind, data id and source
		/// checksum. Components without items are left out, and an item whose checksum throws is
		/// logged and skipped. Returns 0 for a null or empty path and LoadOnly's result when
		/// loading fails.
		/// </summary>
		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Should be resolved with CDS-77536")]
		static int GenerateSourceChecksums(string manifestFile, IPackageEngine13 packageEngine)
		{
			if (!string.IsNullOrEmpty(manifestFile))
			{
                int result = LoadOnly(packageEngine, null, manifestFile, false, null, out Stream stream, out IPackage package);
				// LoadOnly has already disposed and cleared the stream on failure, so the
				// null-conditional dispose in finally covers both outcomes.
				try
				{
					if (result != 0)
                        return result;

					var context = packageEngine.CreateContext(package);
					// The root element carries a fixed Version attribute of 1.
					var root = new XElement("Checksums", new XAttribute("Version", 1));

					foreach (var component in package.Components)
					{
						s_output.WriteInfo($"----- Checksums: '{component.Name}' -----");

						var items = new XElement("Items");
						var XComponent = new XElement("Component", 
                            new XAttribute("Id", component.Id)
                            , new XAttribute("Name", component.Name)
                            , items);

						foreach (var item in component.Items)
						{
							switch (item.Kind)
							{
							case ItemKind.File:
							case ItemKind.PlugIn:
							case ItemKind.AssemblyReference:
								try
								{
									XElement XItem = new XElement("Item", new XAttribute("Kind", item.Kind), new XAttribute("Id", item.GetDataId(context)), item.GetSourceChecksum(context));
									items.Add(XItem);
								}
								catch (Exception ex)
								{
									s_output.WriteError(message: ex.Message);
								}
								break;
							default:
								break;
							}
						}
						// A component is added only if at least one of its items produced a
						// checksum.
						if(items.HasElements)
							root.Add(XComponent);
					}
					XDocument doc = new XDocument(root);
					doc.Save(LongPath.Combine(LongPath.GetDirectoryName(manifestFile), "package.checksums"));
				}
				finally
				{
					stream?.Dispose();
				}
			}
			return 0;
		}

	    /// <summary>
	    /// Sets the component manager's additional root when a folder is given; returns 0 in every
	    /// case, so the callers' non-zero checks pass through.
	    /// </summary>
	    static int SetAdditionalFolder(string additionalFolder)
	    {
	        if (!string.IsNullOrEmpty(additionalFolder))
	        {
	            ComponentManager.SetAdditionalRootFolder(additionalFolder);
	        }
	        return 0;
	    }

	    /// <summary>
	    /// Installs every *.package file below the folder, subfolders included. References are
	    /// asserted once for the whole folder, and deferred plug-in installations are completed
	    /// once after the loop rather than per package. Packages already installed are skipped. A
	    /// load failure returns at once, and an install result other than 0 or 2 stops the loop and
	    /// is returned. All package streams stay open until the end and are disposed in finally.
	    /// </summary>
	    [SuppressMessage("Major Code Smell", "S107:Methods should not have too many parameters", Justification = "Should be resolved with CDS-77536")]
		static int InstallAll(string installAllFolder, string[] targetProfiles, IPackageEngine13 packageEngine, IAcceptedPackageSignatureService apsService, bool bHideInUI, bool bInternalMode, bool bAvoidDeferredInstall, bool bSuppressReferenceInstallation, bool bEnforceValidSignature, IAcceptedPackageSignature[] acceptedPackageSignatures, bool bRollback)
	    {
            var list = new List<Tuple<Stream, IPackage, string>>();
            int ret = 0;
	        try
	        {
	            IPackageReferenceChecker packageReferenceChecker = ComponentManager.Singleton.CreateInstance<IPackageReferenceChecker>(GUID_PACKAGE_REFERENCE_CHECKER);
	            // Once the folder-wide reference check passes, reference installation is switched
	            // off for each single package; a failed check throws the exception it reports.
	            if (bSuppressReferenceInstallation == false)
	            {
	                if (!packageReferenceChecker.AssertPackageReferences(installAllFolder, out Exception preCheckException))
	                {
	                    throw preCheckException;
	                }

	                bSuppressReferenceInstallation = true;
	            }
	            foreach (var packageFile in LongPathDirectory.GetFiles(installAllFolder, "*.package", SearchOption.AllDirectories))
	            {
	                s_output.WriteInfo(string.Format(Properties.Resources.LoadPackage, packageFile));
                    {
                        // This first open only reads the manifest to skip versions that are
                        // already installed; LoadOnly opens the file again for the real load.
                        using (var packageStream = AuthFile.OpenRead(packageFile))
                        {
                            var manifest = packageEngine.LoadManifestFromCompressedPackage(packageStream, false);
                            if (packageEngine.IsPackageInstalled(manifest.Id, manifest.Version))
                            {
                                Console.Error.WriteLine(Properties.Resources.PackageAlreadyInstalled);
                                continue;
                            }
                        }
                    }
                    ret = LoadOnly(packageEngine, apsService, packageFile, bEnforceValidSignature, acceptedPackageSignatures, out Stream packageStream2, out IPackage package2);
                    if (ret != 0)
                    {
                        return ret;
                    }

                    list.Add(new Tuple<Stream, IPackage, string>(packageStream2, package2, packageFile));

	                s_output.WriteInfo(string.Format(Properties.Resources.InstallingPackage, package2.Name.LocalizedString));
	                // Passes true for bSuppressCompleteDeferredInstallation so deferred steps wait
	                // for the single completion call below; components and target directories are
	                // not configurable here.
	                ret = InstallOnly(packageEngine, package2, packageFile, null, targetProfiles, null, bHideInUI, bInternalMode, bAvoidDeferredInstall, bSuppressReferenceInstallation, bRollback, true);
	                // 2 means already installed and does not stop the loop.
	                if (ret != 0 && ret != 2)
	                {
	                    break;
	                }
	            }

	            var exceptionList = new List<Exception>();
	            // Errors from completing deferred installations are collected, and only the first
	            // is thrown.
	            ComponentManager.Singleton.CompleteDeferredPlugInInstallations(exceptionList);
	            if (exceptionList.Count > 0)
	                throw exceptionList[0];
	        }
	        finally
	        {
	            foreach (var item in list)
	            {
	                item.Item1.Dispose();
	            }
	        }
	        return ret;
	    }

	    /// <summary>
	    /// Runs this executable with --makeSurePlugInCacheExists, plus the additional folder if
	    /// any, and waits. Because no --bootstrapfile is passed, the child takes Main's launcher
	    /// path, which then starts a worker that handles the switch.
	    /// </summary>
	    static void MakeSurePlugInCacheExists(string additionalFolder)
	    {
	        var stParameters = new LStringBuilder();
	        stParameters.Append("--makeSurePlugInCacheExists");
	        if (!string.IsNullOrEmpty(additionalFolder))
	        {
	            stParameters.Append(" --additionalfolder=\"" + additionalFolder + "\"");
	        }

	        // Only completion is awaited; the child's exit code is not examined.
	        Process.Start(new ProcessStartInfo()
	        {
	            FileName = Assembly.GetEntryAssembly().Location,
	            Arguments = stParameters.ToString(),
	            UseShellExecute = false,
	            CreateNoWindow = true,
	            WindowStyle = ProcessWindowStyle.Hidden
	        }).WaitForExit();
	    }

		/// <summary>
		/// Packs a package directory into an archive file. Returns 0 when the engine reports
		/// success, and 1 when it reports failure, throws (the message is printed) or no engine is
		/// given.
		/// </summary>
		static int CreatePackageArchive(IPackageEngine4 packageEngine, string packageDirectory, string targetFilename)
		{
			if (packageEngine != null)
			{
				try
				{
					if( packageEngine.CreatePackageArchive(packageDirectory, targetFilename) )
					{
						return 0;
					}
					return 1;
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine(ex.Message);
					return 1;
				}
			}
			Console.Error.WriteLine(Properties.Resources.PackageEngineDoesNotSupportPackingPackages);
			return 1;	
		}
		
		/// <summary>
		/// Prints the error, a blank line and the usage text to standard error and returns 255, the
		/// exit code for every command-line error.
		/// </summary>
		static int	Usage(string stError)
		{
			Console.Error.WriteLine(stError);
			
			Console.Error.WriteLine();
			
			Console.Error.WriteLine(Properties.Resources.Usage);
			
			return 255;
		}

	    /// <summary>
	    /// True only when Valid and Verified are set and Available is not; Valid|Verified passes,
	    /// Valid|Verified|Available does not.
	    /// </summary>
	    static bool IsPackageSignatureVerified(SignatureVerificationStates state)
		{
			return state.HasFlag(SignatureVerificationStates.Valid) && state.HasFlag(SignatureVerificationStates.Verified) && !state.HasFlag(SignatureVerificationStates.Available);
		}

		/// <summary>
		/// Loads and verifies packages
		/// </summary>
		static int	LoadOnly(IPackageEngine13 packageEngine, IAcceptedPackageSignatureService apsService, string install, bool bEnforceValidSignature, IAcceptedPackageSignature[] acceptedPackageSignatures, out Stream stream, out IPackage package)
		{ 
            // Opened before the try, so a failure to open propagates instead of returning 1. On
            // success the caller owns the open stream and must dispose it.
            stream = LongPathFile.Open(path: install, FileMode.Open, FileAccess.Read, FileShare.Read, 1024, FileOptions.None);
			try
			{
                // The extension test ignores case. Only compressed .package files carry a
                // checkable signature, so verification runs here when signatures are enforced or
                // an accepted list exists.
                if (Path.GetExtension(install).ToLowerInvariant() == ".package")
                {
                    if (bEnforceValidSignature || acceptedPackageSignatures != null)
                    {
                        VerifyPackage(packageEngine, apsService, stream, install, acceptedPackageSignatures, Guid.Empty, null);
                    }
                    package = packageEngine.LoadCompressedPackage(stream);
                }
                else
                {
                    // An extracted package, loaded relative to its file's folder, cannot be
                    // verified, so enforcing signatures or supplying an accepted list rejects it.
                    if (bEnforceValidSignature || acceptedPackageSignatures != null)
                    {
                        throw new System.InvalidOperationException(String.Format(Resources.VerifyPackageNoSignFoundBecauseUnpackedFormat0, install));
                    }
                    package = packageEngine.LoadExtractedPackage(stream, LongPath.GetDirectoryName(install));                    
                }
			}
			catch (Exception ex)
			{
				// On any load or verification error, the message is written, the stream is
				// disposed and both outputs are set to null before returning 1.
				s_output.WriteError(message: ex.Message);
                stream.Dispose();
                stream = null;
                package = null;
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Throws when the package signature is not acceptable; a Valid but not Verified signature
		/// fails in all cases. With an accepted list, an entry matching the package id and version
		/// must exist, and the service's Compare must accept the state, certificates and timestamp;
		/// the generic check at the end is then skipped. Without a list, the state must pass
		/// IsPackageSignatureVerified. An empty id or null version is read from the manifest.
		/// </summary>
		static void VerifyPackage(IPackageEngine13 packageEngine, IAcceptedPackageSignatureService apsService, Stream stream, string path, IAcceptedPackageSignature[] acceptedPackageSignatures, Guid packageId, Version packageVersion)
		{
			SignatureVerificationStates	spRes;
			try
			{
				spRes	= packageEngine.VerifyPackageFile(stream, out X509Certificate2 eeCert, out DateTime tsaResponseTime, out X509Certificate2 tsaCert);
				if (spRes.HasFlag(SignatureVerificationStates.Valid) && !spRes.HasFlag(SignatureVerificationStates.Verified))
				{
					throw new System.InvalidOperationException(string.Format(Resources.VerifyPackageSignDoesNotVerify0, path));
				}
				
				if( acceptedPackageSignatures != null )
				{
					if (packageId == Guid.Empty || packageVersion == null)
					{
						// Reading the manifest moves the stream; restoring the position lets
						// LoadCompressedPackage read the same stream afterwards.
						long oldPosition = stream.Position;
						try
						{
							var packageManifest = packageEngine.LoadManifestFromCompressedPackage(stream, checkSchema: true);
							packageId = packageManifest.Id;
							packageVersion = packageManifest.Version;
						}
						finally
						{
							stream.Position = oldPosition;	
						}
					}
					// Matching needs both the id and the exact version; the first matching entry
					// is used.
					IAcceptedPackageSignature acceptedPackageSignature	= acceptedPackageSignatures.FirstOrDefault(aps => (aps.Id == packageId && aps.Version == packageVersion));
					if( acceptedPackageSignature == null )
					{
						throw new System.InvalidOperationException(string.Format(Resources.VerifyPackageAcceptedPackageSignatureWasNotFound, path));
					}
					if( !apsService.Compare(acceptedPackageSignature, spRes, eeCert, tsaResponseTime, tsaCert) )
					{
						throw new System.InvalidOperationException(string.Format(Resources.VerifyPackageAcceptedPackageSignatureDoesNotMatch0, path));
					}
					// Returning here skips the IsPackageSignatureVerified test at the end.
					return;
				}
			}
			catch (XmlSchemaException)
			{
				// Schema errors from the manifest read pass through unwrapped, while every other
				// error is wrapped in an InvalidOperationException carrying the path.
				throw;	// danger: would be re-encapsulated
			}
			catch (Exception ex)
			{
				throw new System.InvalidOperationException(string.Format(Resources.VerifyPackageFailed01, path, ex.Message), ex);
			}

			// This test is outside the try, so its exception is not wrapped again.
			if(!IsPackageSignatureVerified(spRes))
			{
				throw new System.InvalidOperationException(string.Format(Resources.VerifyPackageNoSignOrInvalid0, path));
			}
		}

		/// <summary>
		/// Verifies referenced packages from the given <paramref name="package"/>.
		/// For each package that needs to be installed, the <paramref name="package"/> should be verified like the <paramref name="package"/> itself. Unfortunately, this is not possible from installation context. So we are doing it manually here.
		/// </summary>
		/// <param name="path">file path</param>
		private static int VerifyReferencedPackages(IPackageEngine13 packageEngine, IAcceptedPackageSignatureService apsService, IPackage package, string path, IAcceptedPackageSignature[] acceptedPackageSignatures)
		{
			// The main package's context resolves which referenced packages would be installed
			// with it.
			var context = packageEngine.CreateContext(package, path);
			
			IPackageInstallationContext[] referencedContexts = packageEngine.GetReferencedContextsForInstallation(context);
			foreach (var referencedContext in referencedContexts)
			{
				// Only references not yet installed are verified, using their known id and
				// version, so no manifest read is needed.
				if (!packageEngine.IsPackageInstalled(referencedContext.Package.Id, referencedContext.Package.Version))
				{
					try
					{
                        IPackageInstallationContext9 packageContext = referencedContext as IPackageInstallationContext9;
                        // The file path is rebuilt from the context's package path and file name;
                        // anything not ending in .package counts as unsigned and fails.
                        string extractedFile = LongPath.Combine(packageContext.PackagePath ?? "", packageContext.FileName ?? "");
                        if (!string.IsNullOrEmpty(extractedFile) && Path.GetExtension(extractedFile).ToLowerInvariant() == ".package")
                        {
                            using (var stream = LongPathFile.Open(extractedFile, FileMode.Open, FileAccess.Read, FileShare.Read, 1024, FileOptions.None))
                            {
                                VerifyPackage(packageEngine, apsService, stream, extractedFile, acceptedPackageSignatures, referencedContext.Package.Id, referencedContext.Package.Version);
                            }
                        }
                        else
                        {
                            throw new InvalidOperationException(string.Format(Resources.VerifyPackageNoSignFoundBecauseUnpackedFormat0, extractedFile));
                        }
					}
					catch (Exception ex)
					{
						// The first failing reference logs its message and ends the check with 1.
						s_output.WriteError(message: ex.Message);
						return 1;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Installs one loaded package. Returns 2 if that id and version, or its Id2 alias when the
		/// engine supports it, is already installed, and 3 if an OEM installation callback returns
		/// an exception. Returns 1 for selection, prerequisite, profile or directory problems and
		/// for a failed install, and 0 on success. With bRollback the installed check is skipped,
		/// and the package is uninstalled if present.
		/// </summary>
		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Should be resolved with CDS-77536")]
		[SuppressMessage("Major Code Smell", "S107:Methods should not have too many parameters", Justification = "Should be resolved with CDS-77536")]
        static int	InstallOnly(IPackageEngine13 packageEngine, IPackage package, string packagePath, int[] components, string[] targetProfiles, IDictionary<int, string> targetDirectories, bool bHideInUI, bool bInternalMode, bool bAvoidDeferredInstall, bool bSuppressReferenceInstallation, bool bRollback, bool bSuppressCompleteDeferredInstallation)
		{
			string	packageAlias	= (package as IPackage8)?.Id2;

			// && binds tighter than ||, so the alias lookup only happens when the package has an
			// Id2.
			if (!bRollback && (packageEngine.IsPackageInstalled(package.Id, package.Version) || packageAlias != null && (packageEngine as IPackageEngineWithID2Support)?.IsPackageInstalled(packageAlias, package.Version) == true))
			{
				Console.Error.WriteLine(Properties.Resources.PackageAlreadyInstalled);
				return 2;
			}
			// The OEM customization may hold a Func<Guid, Version, Exception>. A returned
			// exception vetoes the install, while a null result or a value of another type lets it
			// continue.
			if (SystemInstances.Engine is IEngine10 engine10 && engine10.OEMCustomization.HasValue("PackageManager", "InstallationCallback"))
			{
				var callback	= engine10.OEMCustomization.GetValue("PackageManager", "InstallationCallback") as Func<Guid,Version,Exception>;
				var e	= callback?.Invoke(package.Id, package.Version);
				if (e != null)
				{
					Console.Error.WriteLine(e.Message);
					return 3;
				}
			}

		    // Internal mode installs as Reinstall.
		    var installationMode = bInternalMode ? InstallationMode.Reinstall : InstallationMode.Normal;
            IPackageInstallationContext context = packageEngine.CreateContext(package, installationMode, bHideInUI, packagePath);
			// Null, empty or [-1] selects the complete set, [-2] selects the typical set, and any
			// other list selects exactly those ids.
			if (components == null || components.Length == 0 || components.Length == 1 && components[0] == -1)
			{
				context.SelectComplete();
			}
			else if (components != null && components.Length == 1 && components[0] == -2)
			{
				context.SelectTypical();
			}
			else if (components != null)
			{
				// Without SetSelectedComponents, the list is applied in two passes: select each
				// requested id, then deselect every selected id not in the list. Example:
				// requested [3, 5] on a context preselecting {1, 3} gives {1, 3, 5} after the
				// first pass and {3, 5} after the second.
				if (context is IPackageInstallationContext4 context4)
					context4.SetSelectedComponents(components);
				else
				{
					foreach (var componentId in components)
					{
						context.SelectComponent(componentId, selected: true);
					}
					foreach (var componentId in context.GetSelectedComponents())
					{
						if (Array.IndexOf(components, componentId) < 0)
						{
							context.SelectComponent(componentId, selected: false);
						}
					}
				}
			}
			// An empty selection is rejected before prerequisites are checked.
			if (context.GetSelectedComponents().Length == 0)
			{
				Console.Error.WriteLine(Properties.Resources.NoComponentSelected);
                return 1;
			}
			// On a failed prerequisite, the failing component's name and the exception message are
			// printed.
			if (!context.AssertEnvironmentPrerequisites(out int failedComponent, out Exception ex))
			{
                var component = context.Package.FindComponent(failedComponent);
                string stInfo = string.Format(Properties.Resources.AssertPrerequisitesFailed, component.Name.LocalizedString, ex.Message);

                Console.Error.WriteLine(stInfo);
                return 1;
            }
			// When the context needs target profiles, a hidden selection list or no
			// --targetProfiles selects every possible profile. Otherwise each requested name must
			// be among the possible ones, or the install fails naming it.
			if (context.RequiresTargetProfile())
			{
				if (context is IPackageInstallationContext3 && ((IPackageInstallationContext3)context).HideProfileSelectionList)
				{
					var contexts	= context.CalculatePossibleTargetProfiles();
					foreach( var ctx in contexts )
					{
						context.SelectTargetProfile(ctx, selected : true);
					}
				}
				else if (targetProfiles == null || targetProfiles.Length == 0)
                {
                    // Select all profiles by default
                    var contexts = context.CalculatePossibleTargetProfiles();
                    foreach (var ctx in contexts)
                    {
                        context.SelectTargetProfile(ctx, selected: true);
                    }
                }
				else
				{
					// The possible profiles go into a set for the membership test.
					var contextDic	= new HashSet<string>();
					var contexts	= context.CalculatePossibleTargetProfiles();
					foreach( var ctx in contexts )
					{
						contextDic.Add(ctx);
					}
					foreach (var targetProfile in targetProfiles)
					{
                        if (contextDic.Contains(targetProfile))
                        {
							context.SelectTargetProfile(targetProfile, selected : true);
                        }
                        else
                        {
                            string stInfo = string.Format(Properties.Resources.TargetProfileNotAvailable, targetProfile);

                            Console.Error.WriteLine(stInfo);
                            return 1;
                        }
					}
				}
				// Zero selected profiles after selection, for example when none are possible,
				// fails the install.
				if (context.GetSelectedTargetProfiles().Length == 0)
				{
					Console.Error.WriteLine(Properties.Resources.NoTargetProfileSelected);
				    return 1;
				}
			}
			else if (context is IPackageInstallationContext8 context8 && context.GetSelectedComponents().Any(p => context8.Package.FindComponent(p).Dependencies.Any()) && !context8.CalculatePossibleTargetProfiles(out var reasonForNone).Any() && reasonForNone != null)
			{
				Console.Error.WriteLine(reasonForNone.Message);
				return 1;
			}

			// Each required target directory id takes its value from --targetDirectories, then
			// from the package's default definition; if neither exists, the install fails naming
			// the id.
			var apoRequiredTargetDirectories	= context.GetRequiredTargetDirectoryIdsToConfigure();
			if (apoRequiredTargetDirectories != null && apoRequiredTargetDirectories.Length > 0)
			{
				foreach (var targetDirectoryId in apoRequiredTargetDirectories)
				{
					string	targetDirectory	= null;
					if (targetDirectories != null)
						targetDirectories.TryGetValue(targetDirectoryId, out targetDirectory);
					if (targetDirectory == null)
					{
						var definition	= context.Package.FindTargetDirectoryDefinition(targetDirectoryId);
						if (definition != null && definition.DefaultValue != null)
							targetDirectory	= definition.DefaultValue;
					}
					if (targetDirectory == null)
					{
						string	stInfo	= string.Format(Properties.Resources.TargetDirectoryNotSpecified, targetDirectoryId);
						Console.Error.WriteLine(stInfo);
						return 1;
					}
					context.SetTargetDirectory(targetDirectoryId, targetDirectory);
				}
			}

			int nResult;
			try
			{
				// Deferred-installation avoidance is set only on contexts that support it.
				if (context is IPackageInstallationContext8 patchableContext)
					patchableContext.AvoidDeferredInstallation	= bAvoidDeferredInstall;
				// Handlers are attached before installation and removed in finally, so later
				// events on this context no longer reach the shared output.
				context.ComponentProgress		+= OnComponentProgress;
				context.ItemProgress			+= OnItemProgress;
				context.LogItemException		+= OnLogItemException;
				if (context is IPackageInstallationContext4 context4)
					context4.PostInstallActionProgress	+= OnPostInstallActionProgress;
				// Permitting unresolved assemblies that exist in the GAC is switched on only for
				// the duration of this call and reset in finally.
				ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = true;

			    // Rollback uninstalls the package if present and reports 0 either way; the finally
			    // block still runs.
			    if (bRollback)
			    {
			        if (packageEngine.IsPackageInstalled(context.Package.Id, context.Package.Version))
			        {
				        packageEngine.Uninstall(context, bSuppressReferenceInstallation);
			        }

                    nResult = 0;
			        return nResult;
                }

				// Install's boolean becomes 0 or 1.
				var success		= packageEngine.Install(context, bSuppressReferenceInstallation, bSuppressCompleteDeferredInstallation);
				nResult			= success ? 0 : 1;
			}
			finally
			{
				ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = false;
				context.ComponentProgress		-= OnComponentProgress;
				context.ItemProgress			-= OnItemProgress;
				context.LogItemException		-= OnLogItemException;
				if (context is IPackageInstallationContext4 context4)
					context4.PostInstallActionProgress	-= OnPostInstallActionProgress;

				// Restart and option-protection needs are recorded on the output even when
				// installation throws.
				if (context.NeedRestart)
				{
					s_output.FlagRestart();
				}

				if (context is IPackageInstallationContext4 && ((IPackageInstallationContext4)context).NeedOptionProtection)
				{
					s_output.FlagOptionProtection();
				}
			}
			
			return nResult;
        }

        /// <summary>
        /// Uninstalls one installed package by id and version. Returns 1 if it is not installed or
        /// its context prohibits uninstallation, and 0 after the engine call; exceptions from the
        /// engine propagate to the caller. The reference-suppression flag reaches the engine only
        /// through IPackageEngine11.
        /// </summary>
        static int	Uninstall(IPackageEngine packageEngine, Guid packageGuid, Version packageVersion, bool bSuppressReferenceInstallation)
        {
	        IPackageInstallationContext context	= packageEngine.GetInstalledPackage(packageGuid, packageVersion);
			if (context == null)
			{
				Console.Error.WriteLine(Properties.Resources.PackageNotInstalled);
				return 1;
			}

			if (context is IPackageInstallationContext9 contextEx)
			{
				if (contextEx?.ProhibitUninstallation == true)
				{
					Console.Error.WriteLine(string.Format(Properties.Resources.PackageUninstallationProhibited, context.Package.Name, context.Package.Version.ToString()));
					return 1;
				}
			}

			try
			{
				context.ComponentProgress		+= OnComponentProgress;
				context.ItemProgress			+= OnItemProgress;
				context.LogItemException		+= OnLogItemException;

                // Engines without IPackageEngine11 use the overload without the suppression flag.
                var packageEngine11 = packageEngine as IPackageEngine11;
			    if (packageEngine11 != null)
			    {
			        packageEngine11.Uninstall(context, bSuppressReferenceInstallation);
			    }
			    else
			    {
			        packageEngine.Uninstall(context);
			    }
      
				return 0;
			}
			finally
			{
				context.ComponentProgress		-= OnComponentProgress;
				context.ItemProgress			-= OnItemProgress;
				context.LogItemException		-= OnLogItemException;

				// A needed restart is flagged even when the uninstall throws.
				if (context.NeedRestart)
				{
					s_output.FlagRestart();
				}
			}
		}
		
		/// <summary>
		/// Uninstalls each installed package in turn, suppressing references where the engine
		/// supports it. Prohibited packages are skipped with a message, and continue leaves the try
		/// through finally, so their handlers are still detached. Returns 0 when all calls
		/// complete; an engine exception stops the loop and propagates.
		/// </summary>
		static int	UninstallAll(IPackageEngine packageEngine)
		{
			var packages = packageEngine.GetInstalledPackages();
			if (packages != null)
			{
                IPackageEngine11 pe11 = packageEngine as IPackageEngine11;
				foreach (var package in packages)
				{
					var context	= packageEngine.GetInstalledPackage(packageGuid : package.Id, packageVersion : package.Version);

					// Per-package progress is written only in verbose mode.
					if (s_output.Verbose)
					{
						string stProgress	= string.Format(Properties.Resources.UninstallingPackage, package.Name.LocalizedString, package.Version);
						s_output.WriteProgress(text: stProgress);
					}
					try
					{
						context.ComponentProgress		+= OnComponentProgress;
						context.ItemProgress			+= OnItemProgress;
						context.LogItemException		+= OnLogItemException;

						if (context is IPackageInstallationContext9 contextEx)
						{
							if (contextEx?.ProhibitUninstallation == true)
							{
								Console.Error.WriteLine(string.Format(Properties.Resources.PackageUninstallationProhibited, context.Package.Name, context.Package.Version.ToString()));
								continue;
							}
						}

						if (pe11 != null)
						{
							pe11.Uninstall(context, true);
						}
						else
						{
							packageEngine.Uninstall(context);
						}
					}
					finally
					{
						context.ComponentProgress		-= OnComponentProgress;
						context.ItemProgress			-= OnItemProgress;
						context.LogItemException		-= OnLogItemException;

						if (context.NeedRestart)
						{
							s_output.FlagRestart();
						}
					}
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Signs a .package file in place with a certificate loaded from a PKCS#12 file into the
		/// user key set. Load and signing errors are written to standard output and return 1.
		/// </summary>
		static int	SignPackage(IPackageEngine11 packageEngine, string packagePath, string pkcs12Path, string pkcs12Passwd, string tsaTimestampServiceUrl)
		{
			X509Certificate2	cert;
			try
			{
				cert	= new X509Certificate2(pkcs12Path, pkcs12Passwd, X509KeyStorageFlags.UserKeySet);
			}
			catch (Exception ex)
			{
			    Console.Out.WriteLine(string.Format(Properties.Resources.SignPackageFailedToLoadCertFile0, ex.Message));
				return 1;
			}
			try
			{
				// Folders are rejected here, even though the earlier option check accepts a
				// directory path.
				if (Path.GetExtension(packagePath).ToLowerInvariant() == ".package")
				{
					// The original is moved aside, so a.package becomes a.package-orig, and the
					// signed file is written back to a.package. On failure the partial output is
					// deleted and the backup moved back before the error is rethrown.
					string backuppath	= packagePath + "-orig";
					LongPathFile.Move(packagePath, backuppath);
					try
					{
						packageEngine.SignPackageFile(backuppath, packagePath, cert, tsaTimestampServiceUrl);
						LongPathFile.Delete(backuppath, secure: false, throwExceptionIfCantRename: false);
					}
					catch
					{
						LongPathFile.SafeDeleteFile(packagePath);
						LongPathFile.Move(backuppath, packagePath);
						throw;
					}
				}
				else
				{
					throw new InvalidOperationException(Properties.Resources.SignPackageFolderNotAllowed);
				}
			}
			catch (Exception ex)
			{
                Console.Out.WriteLine(string.Format(Properties.Resources.SignPackageFailed0, ex.Message));
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Writes the engine's item exception, then blocks until the cancel file answers CANCEL or
		/// CONTINUE, and records the exception so the final catch does not print it again.
		/// </summary>
		static void OnLogItemException(object sender, LogItemExceptionEventArgs e)
		{
			s_output.WriteLogItemException(e);
			e.Cancel			= ShouldCancel(wait : true);
			s_loggedException	= e.Exception;
		}

		/// <summary>
		/// The progress handlers write the event and use the non-blocking cancel check.
		/// </summary>
		static void OnPostInstallActionProgress(object sender, PostInstallActionProgressEventArgs e)
		{
			s_output.WritePostInstallActionProgress(e);
			if (ShouldCancel(wait : false))
			{
				e.Cancel	= true;
			}
		}

		static void OnItemProgress(object sender, ItemProgressEventArgs e)
		{
			s_output.WriteItemProgress(e);
			if (ShouldCancel(wait : false))
			{
				e.Cancel	= true;
			}
		}

		static void OnComponentProgress(object sender, ComponentProgressEventArgs e)
		{
			s_output.WriteComponentProgress(e);
			if (ShouldCancel(wait : false))
			{
				e.Cancel	= true;
			}
		}

		/// <summary>
		/// Polls the cancel file and returns false when none is configured. A non-blocking call
		/// cancels only when the file exists and holds exactly CANCEL. A blocking call waits for
		/// the file, then waits until its text ends with CANCEL (true) or CONTINUE (false), polling
		/// every 100 ms, and then empties the file so the next question starts blank.
		/// </summary>
		static bool ShouldCancel(bool wait)
		{
			if (s_cancelFile == null)
				return false;

			if (wait)
			{
				while (!LongPathFile.Exists(s_cancelFile))
				{
					Thread.Sleep(100);
				}
				bool? eCommand	= null;
				while (!eCommand.HasValue)
				{
					string	stCommand	= LongPathFile.ReadAllText(s_cancelFile);
					// CANCEL is tested before CONTINUE; text that ends with neither keeps the loop
					// polling.
					if (stCommand.EndsWith("CANCEL"))
						eCommand	= true;
					else if (stCommand.EndsWith("CONTINUE"))
						eCommand	= false;
					Thread.Sleep(100);
				}
				// Clearing is retried up to 100 times, 100 ms apart (about 10 seconds); if every
				// attempt fails, the decision is still returned.
				for(int i=0; i<100; i++)
				{
					try
					{
						LongPathFile.WriteAllText(s_cancelFile, "");
					}
					catch
					{
						Thread.Sleep(100);
						continue;
					}
					break;
				}
				return eCommand.Value;
			}
			else
			{
				if (LongPathFile.Exists(s_cancelFile) && LongPathFile.ReadAllText(s_cancelFile) == "CANCEL")
					return true;
			}
			return false;
		}
        
        /// <summary>
        /// Runs before migration: reserves a temporary .package path and runs a child worker that
        /// backs up the installed compatibility package there and uninstalls it. It then copies
        /// PackageDB from the root folder into the additional root folder and records a move entry
        /// in the bootstrap file. A non-zero child exit throws.
        /// </summary>
        static void PrepareMigrationToAdditionalFolder(string stProfile, out string compatibilityPackagePath)
        {
            // GetTempFileName creates an empty file. After renaming, it stays empty unless the
            // child writes the backup, which FinishMigrationToAdditionalFolder detects through its
            // length.
            string tempPath = Path.GetTempFileName();
            // we will rewrite the path to point to a package file
            compatibilityPackagePath = tempPath + ".package";
            LongPathFile.Move(tempPath, compatibilityPackagePath);

            // The child gets the bootstrapped copy-operations file as --bootstrapfile, so it takes
            // the worker path and runs the backup directly.
            string args = "--profile=\"" + stProfile + "\""
                + " --backupAndUninstallCompatibilityPackage=\"" + compatibilityPackagePath + "\""
                + " --bootstrapfile=\"" + ComponentManager.Singleton.BootStrappedCopyOperationsFile + "\"";            

            Process p = Process.Start(new ProcessStartInfo()
            {
                FileName = Assembly.GetEntryAssembly().Location,
                Arguments = args,
                UseShellExecute = false,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            });

            // Waiting makes the backup and uninstall finish before PackageDB is copied.
            p.WaitForExit();

            if (p.ExitCode != 0)
            {
                throw new InvalidOperationException(Properties.Resources.PrepareMigrationToAFFailedBackupAndUninstallOfCompatibilityPack);
            }

            string strOldPackageDBPath = LongPath.Combine(ComponentManager.Singleton.RootFolder, "PackageDB");

            if (LongPathDirectory.Exists(strOldPackageDBPath))
            {
                // The additional root is created first so PackageDB can be copied into it.
                LongPathDirectory.CreateDirectory(ComponentManager.Singleton.AdditionalRootFolder, true, useDiskDirectory: false);
                string strNewPackageDBPath = LongPath.Combine(ComponentManager.Singleton.AdditionalRootFolder, "PackageDB");


                CopyDirectory(strOldPackageDBPath, strNewPackageDBPath);
                // The :MV entry makes the launcher's DoDelayedCopy delete the old PackageDB after
                // the worker has exited.
                WriteIntoBootStrapFile(strOldPackageDBPath, strNewPackageDBPath, true);
            }       

        }

        /// <summary>
        /// Deletes the plug-in cache file the component manager computes for the given root; null
        /// or empty roots are ignored.
        /// </summary>
        static void DeletePluginCache(string stRootFolder)
        {
            if (!string.IsNullOrEmpty(stRootFolder))
            {
            LongPathFile.SafeDeleteFile(ComponentManager.CalculatePlugInCacheFile(stRootFolder, false));
            }
        }

        /// <summary>
        /// Reinstalls the backed-up compatibility package through a child worker when the backup
        /// file exists and is not empty, passing the additional-folder value as written; a non-zero
        /// exit throws. An empty backup means nothing is reinstalled.
        /// </summary>
        static void FinishMigrationToAdditionalFolder(string stProfile, string compatibilityPackagePath)
        {
            if (!string.IsNullOrEmpty(compatibilityPackagePath) && LongPathFile.Exists(compatibilityPackagePath) && (new FileInfo(compatibilityPackagePath)).Length > 0)
            {
                string args = "--profile=\"" + stProfile + "\""
                + " --install=\"" + compatibilityPackagePath + "\""
                + " --additionalfolder=\"" + "<Essentials>" + "\""
                + " --bootstrapfile=\"" + ComponentManager.Singleton.BootStrappedCopyOperationsFile + "\"";

                Process p = Process.Start(new ProcessStartInfo()
                {
                    FileName = Assembly.GetEntryAssembly().Location,
                    Arguments = args,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                });

                p.WaitForExit();

                if (p.ExitCode != 0)
                {
                    throw new InvalidOperationException(Properties.Resources.FinishMigrationToAFFailedInstallOfCompatibilityPack);
                }  
            }     
       }

		/// <summary>
		/// Launcher half. It creates an empty temporary bootstrap file, can refuse to run while
		/// other executables from its folder are running, then runs itself as worker with
		/// --bootstrapfile pointing at that file. Worker exit codes other than 0 and 2 are returned
		/// as they are. Afterwards it performs the pairs the worker wrote, runs the IPMCLI.exe
		/// helper when entries exist, and then either rolls back or validates. The temporary file
		/// is deleted in every case.
		/// </summary>
		[SuppressMessage("Automation Platform", "AP0034:Use static methods from PELTELOR.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "To ensure the success of the copy operation it is not allowed to use any method from dlls which might be replaced.")]
	    static int ExecuteSelfCall()
	    {
	        string fileName = CreateTempFile();
	        try
	        {
	            string args = CommandLineWithoutExeName;
	            string additionalFolderArg = GetOptionValue(args, "additionalfolder");
	            // --callingProcessId holds ';'-separated ids of processes allowed to keep running;
	            // non-numeric entries are dropped, so "12;x;34" yields 12 and 34. Any other
	            // running instance of an executable from this folder makes the launcher return -1.
	            string callingProcessIds = GetOptionValue(args, "callingProcessId");
	            if (!string.IsNullOrEmpty(callingProcessIds))
	            {
	                int callingProcessId = -1;
	                if (CheckForRunningProcesses(callingProcessIds.Split(';').Where(x => int.TryParse(x, out callingProcessId)).Select(x => int.Parse(x))))
	                {
	                    return -1;
	                }
	            }

	            string args2 = RebuildArgs(args, fileName);

	            Process pSelf = new Process()
	            {
	                StartInfo = new ProcessStartInfo()
	                {
	                    FileName = Assembly.GetEntryAssembly().Location,
	                    Arguments = args2,
	                    UseShellExecute = false,
	                    CreateNoWindow = true,
	                    RedirectStandardError = true,
	                    RedirectStandardOutput = true,
	                    WindowStyle = ProcessWindowStyle.Hidden
	                }
	            };
	            pSelf.Start();

	            // Mandatory code because it prevents a dead lock if the RedirectStandardOutput stream is too large.

	            Task redirectStandardOut = new Task(() => RedirectOutput(pSelf.StandardOutput));
	            Task redirectStandardError = new Task(() => RedirectOutput(pSelf.StandardError));

	            redirectStandardOut.Start();
	            redirectStandardError.Start();

	            pSelf.WaitForExit();

	            // 2 (already installed) counts as success, so the delayed copies still run.
	            if (pSelf.ExitCode != 0
	                && pSelf.ExitCode != 2)
	            {
	                return pSelf.ExitCode;
	            }

				var reason = string.Empty;
				// Every line is split on ';', so lines "a;b" and "c;d" become [a, b, c, d]. Even
				// indexes are sources, or :MV folders to delete, and odd indexes are destinations.
				var copyOperations = File.ReadAllLines(fileName).SelectMany(line => line.Split(';')).ToArray();
	            bool bRollback = false;
	            // An odd count other than 1 cannot be paired, so it is reported as corrupted and
	            // rolled back. DoDelayedCopy returns true when an operation fails, which also
	            // means rollback.
	            if (copyOperations.Length % 2 != 0 && copyOperations.Length != 1)
	            {
	                Console.Error.WriteLine(Resources.BootStrapInfoCorrupted);
	                bRollback = true;
                }
	            else
	            {
	                bRollback = DoDelayedCopy(copyOperations, out reason);
	            }

	            // Runs only when more than one entry was read, such as any complete pair.
	            if (copyOperations.Length - 1 > 0)
	            {
	                Process pSelf2 = new Process()
	                {
	                    StartInfo = new ProcessStartInfo()
	                    {
	                        Verb = "runas",
	                        FileName = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "IPMCLI.exe"),
	                        Arguments = $"-cldi=\"false\"",
	                        UseShellExecute = false,
	                        CreateNoWindow = true,
	                        RedirectStandardError = true,
	                        RedirectStandardOutput = true,
	                        WindowStyle = ProcessWindowStyle.Hidden
	                    }
	                };
	                pSelf2.Start();
	                pSelf2.WaitForExit();
	            }

	            if (bRollback)
	            {
	                // Rollback reruns the worker with the same arguments plus --rollback; if that
	                // fails too, the reason is written to a Corrupted file.
	                bool bRollbackSuccess = RollbackInstallation(args2);
	                if (!bRollbackSuccess)
	                {
	                    reason = reason + Environment.NewLine + @"Rollback was not successful";
	                    CreateCorruptionFile(additionalFolderArg, reason);
	                }

	                return 1;
	            }

	            // Every destination must now exist as a file or folder; otherwise a Corrupted file
	            // records which one is missing.
	            if (!ValidateInstallation(copyOperations, out reason))
	            {
	                CreateCorruptionFile(additionalFolderArg, reason);
	                return 1;
	            }

	            string migratetoAF = GetOptionValue(args, "migrateToAdditionalFolder");		// Don't use CommandLine.GetOptionValue because the command line does not necessarily contain the option
	            if (!string.IsNullOrEmpty(migratetoAF))
	            {          
	                // After migration, the plug-in cache files for the parent of this executable's
	                // folder and for the new additional folder are deleted.
	                DeletePluginCache(new System.IO.DirectoryInfo(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)).Parent.FullName);
	                DeletePluginCache(migratetoAF);
	            }
	          
				return 0;
	        }
	        finally
	        {
	            DeleteFiles(fileName);
	        }
	    }

		/// <summary>
		/// Copies a child's stream line by line to this process's standard output until the stream
		/// ends; used for both the output and error streams.
		/// </summary>
		static void RedirectOutput(StreamReader outReader)
	    {
	        while (!outReader.EndOfStream)
	        {
	            Console.Out.WriteLine(outReader.ReadLine());
	        }
	    }

		/// <summary>
		/// Copies the source over the destination, retrying IOExceptions up to 15 times 50 ms apart
		/// (about 750 ms in all) before throwing the last one; other exceptions propagate at once.
		/// Paths that are equal when case is ignored are left alone, since a file cannot be copied
		/// onto itself.
		/// </summary>
		[SuppressMessage("Automation Platform", "AP0034:Use static methods from PELTELOR.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "To ensure the success of the copy operation it is not allowed to use any method from dlls which might be replaced.")]
		static void RobustFileOverwrite(string sourcePath, string destPath)
	    {
			if (sourcePath.Equals(destPath, StringComparison.InvariantCultureIgnoreCase))
			{
				return;
			}
			Exception exceptionDescription = null;
			for (int i = 0; i < 15; i++)
			{
				try
				{
					File.Copy(sourcePath, destPath, overwrite: true);
				}
				catch (IOException exc)
				{
					exceptionDescription = exc;
					Thread.Sleep(50);
					continue;
				}
				return;
			}
			if (exceptionDescription != null)
			{
				throw exceptionDescription;
			}
		}

		/// <summary>
		/// Writes or appends a Corrupted file holding the reason and the current local time, either
		/// in this executable's folder or in the folder given by the additional-folder value.
		/// </summary>
		[SuppressMessage("Automation Platform", "AP0034:Use static methods from PELTELOR.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "To ensure the success of the copy operation it is not allowed to use any method from dlls which might be replaced.")]
		static void	CreateCorruptionFile(string additionalFolderArg, string reason)
		{
			reason				= reason + Environment.NewLine + DateTime.Now.ToString() + Environment.NewLine + reason;
			
			string	stFilePath;

			if (string.IsNullOrEmpty(additionalFolderArg))
			{
				stFilePath	= Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),  "Corrupted");
			}
			else
			{
				// additionalfolder looks like: additionalfolder="\FolderA\FolderB\FolderC"
				var split = additionalFolderArg.Split(new[] { '=' }, 2);
				// Splitting on the first '=' and taking the last part gives the whole value when
				// it holds no '=', and the text after the first '=' otherwise.
				stFilePath = Path.Combine(split.LastOrDefault(), "Corrupted");
			}

			if (!LongPathFile.Exists(stFilePath))
			{
				LongPathFile.WriteAllText(stFilePath, reason);
			}
			else
			{
				LongPathFile.AppendAllText(stFilePath, Environment.NewLine + reason);
			}
		}

		/// <summary>
		/// Deletes each listed file that exists; missing ones are skipped.
		/// </summary>
		[SuppressMessage("Automation Platform", "AP0034:Use static methods from PELTELOR.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "To ensure the success of the copy operation it is not allowed to use any method from dlls which might be replaced.")]
		static void	DeleteFiles(params string[] filePaths)
	    {
	        foreach (string filePath in filePaths)
	        {
	            if (File.Exists(filePath))
	            {
	                File.Delete(filePath);
	            }
	        }
	    }

		/// <summary>
		/// Creates an empty file with a random name in the temp folder, trying up to 10 names that
		/// do not exist yet; returns null if all ten were taken.
		/// </summary>
		[SuppressMessage("Automation Platform", "AP0034:Use static methods from PELTELOR.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "To ensure the success of the copy operation it is not allowed to use any method from dlls which might be replaced.")]
	    static string CreateTempFile()
	    {
	        string filePath = null;
	        for (int i = 0; i < 10 && filePath == null; i++)
	        {
	            filePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	            if (!File.Exists(filePath))
	            {
	                File.Create(filePath).Dispose();
	            }
	            else
	            {
	                filePath = null;
                }
        }

	        return filePath;
	    }

		/// <summary>
		/// Copies a directory tree recursively, creating folders as needed and overwriting files
		/// that already exist at the destination.
		/// </summary>
		[SuppressMessage("Automation Platform", "AP0034:Use static methods from PELTELOR.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "To ensure the success of the copy operation it is not allowed to use any method from dlls which might be replaced.")]
	    static void CopyDirectory(string src, string dest)
	    {
	        if (!Directory.Exists(dest))
	            Directory.CreateDirectory(dest);


	        foreach (string file in Directory.EnumerateFiles(src))
	            File.Copy(file, Path.Combine(dest, Path.GetFileName(file)), true);
	        
	        foreach (string folder in Directory.EnumerateDirectories(src))
	        {
	            DirectoryInfo dirInfo = Directory.CreateDirectory(Path.Combine(dest, Path.GetFileName(folder)));
	            CopyDirectory(folder, dirInfo.FullName);
	        }
	    }

		/// <summary>
		/// Performs the pairs read from the bootstrap file. For each pair the destination's parent
		/// folder is created. A source starting with :MV names a folder to delete, any other source
		/// is copied over its destination, and empty sources or ones starting with :: are skipped.
		/// Returns false when all succeed. On the first failure it stops and returns true, with a
		/// reason naming the failing step plus the exception text and stack trace.
		/// </summary>
		[SuppressMessage("Automation Platform", "AP0034:Use static methods from PELTELOR.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "To ensure the success of the copy operation it is not allowed to use any method from dlls which might be replaced.")]
		static bool DoDelayedCopy(string[] filesToCopy, out string reason)
	    {
	        reason = string.Empty;
	        try
	        {
	            for (int i = 0; i < filesToCopy.Length; i += 2)
	            {
	                if (!string.IsNullOrEmpty(filesToCopy[i]) && !filesToCopy[i].StartsWith("::"))
	                {
	                    Directory.CreateDirectory(Path.GetDirectoryName(filesToCopy[i + 1]));
	                    if (filesToCopy[i].StartsWith(":MV"))
	                    {
	                        string dirToDelete = filesToCopy[i].Substring(3); // remove leading :MV
	                        // The reason is set before each step, so the catch can say which
	                        // operation failed.
	                        reason = "Exception occurred while deleting folder '" + dirToDelete + "': ";

	                        if (Directory.Exists(dirToDelete))
	                        {
	                            Directory.Delete(dirToDelete, true);
	                        }
	                    }
	                    else
	                    {
	                        string fileToCopyTo = filesToCopy[i + 1];
	                        reason = "Exception occurred while copying file to '" + fileToCopyTo + "': ";
							RobustFileOverwrite(filesToCopy[i], fileToCopyTo);
						}
	                }
	            }
	        }
	        catch (Exception e)
	        {
	            reason = reason + Environment.NewLine + e.Message;
	            reason = reason + Environment.NewLine + "Callstack: " + Environment.NewLine + e.StackTrace;
	            Console.WriteLine(reason);
	            return true;
	        }

	        return false;
	    }

		/// <summary>
		/// Checks that each odd-index entry, meaning each destination, exists as a file or
		/// directory; the first missing one returns false with its path in the reason.
		/// </summary>
		[SuppressMessage("Automation Platform", "AP0034:Use static methods from PELTELOR.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "To ensure the success of the copy operation it is not allowed to use any method from dlls which might be replaced.")]
		static bool ValidateInstallation(string[] filesToCopy, out string reason)
	    {
	        reason = string.Empty;
	        for (int i = 1; i < filesToCopy.Length; i += 2)
	        {
				if (!File.Exists(filesToCopy[i]) && !Directory.Exists(filesToCopy[i]))
	            {
	                reason = "Validation failed. The file or folder '" + filesToCopy[i] + "' is required, however it is not existing.";
	                return false;
	            }
	        }

	        return true;
	    }

	    /// <summary>
	    /// Lists running processes whose main module is one of the .exe files beside this
	    /// executable, excluding this process and the given caller ids. It prints their names and
	    /// returns true if any were found.
	    /// </summary>
	    static bool CheckForRunningProcesses(IEnumerable<int> callingProcessIds)
	    {
	        IList<string> runningProcesses = new List<string>();
	        string[] packageInstallerExecutables = Directory.GetFiles(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "*.exe");

	        foreach (Process p in Process.GetProcesses())
	        {
	            // MainModule can throw for protected or exited processes; the catches below skip
	            // those processes.
	            try
	            {
	                foreach (string installerExe in packageInstallerExecutables)
	                {
	                    if (p.MainModule.FileName == installerExe && p.Id != Process.GetCurrentProcess().Id && !callingProcessIds.Contains(p.Id))
	                    {
	                        runningProcesses.Add(p.ProcessName);
	                    }
	                }
	            }
	            catch (Win32Exception)
	            {
	                // Ignore protected modules
	            }
	            catch (InvalidOperationException)
	            {
	                
	            }

	        }

	        if (runningProcesses.Count > 0)
	        {
	            Console.WriteLine(Properties.Resources.ProcessBlockedInstallation);
	            foreach (string process in runningProcesses)
	            {
	                Console.WriteLine(@"- " + process);
	            }

	            return true;
	        }

	        return false;
	    }

	    /// <summary>
	    /// Appends --bootstrapfile with the quoted temporary path to the launcher's own arguments,
	    /// which the worker then reads.
	    /// </summary>
	    static string RebuildArgs(string args, string bootstrapFile)
	    {
	        StringBuilder sb = new StringBuilder();
	        sb.Append(args);
	        sb.Append(" --bootstrapfile=\"" + bootstrapFile + "\"");
	        return sb.ToString();
	    }

	    /// <summary>
	    /// Plain substring test on the raw arguments, so a switch also counts when it starts a
	    /// longer option name.
	    /// </summary>
	    static bool ContainsSwitch(string args, string stSwitch)
	    {
	        return args.Contains("--" + stSwitch);
	    }

	    /// <summary>
	    /// Reruns the worker with --rollback appended, echoes its output, and reports whether it
	    /// exited with 0.
	    /// </summary>
	    static bool RollbackInstallation(string args)
	    {
	        Process pSelf3 = Process.Start(new ProcessStartInfo
            {
	            Verb = "runas",
	            FileName = Assembly.GetEntryAssembly().Location,
	            Arguments = args + " --rollback",
	            UseShellExecute = false,
	            CreateNoWindow = true,
	            RedirectStandardError = true,
	            RedirectStandardOutput = true,
	            WindowStyle = ProcessWindowStyle.Hidden
	        });

			// Standard error is drained on a separate task while standard output is read here,
			// so a child that writes a lot to either stream does not block.
			Task redirectStandardError = Task.Run(() => RedirectOutput(pSelf3.StandardError));
			StreamReader outReader = pSelf3.StandardOutput;
	        while (!outReader.EndOfStream)
	        {
	            Console.Out.WriteLine(outReader.ReadLine());
	        }

	        pSelf3.WaitForExit();

	        return pSelf3.ExitCode == 0;
	    }

	    /// <summary>
	    /// Reads an option's value from the raw command line. The character right after the option
	    /// name is taken as the separator. If the next one is a quote, the value runs to the next
	    /// quote of either kind; otherwise it runs to the next space or the end. Examples:
	    /// --profile="Default" --verbose gives Default, --logFile=C:\a.log --x gives C:\a.log, and
	    /// --x="" gives an empty string. Returns null when the option is absent or nothing follows
	    /// the separator.
	    /// </summary>
	    static string GetOptionValue(string args, string stOption)
        {
	        string stFull;
	        if (args.Contains("--" + stOption))
	        {
	            stFull = "--" + stOption;
	        }
	        else
	        {
	            return null;
	        }

            if (!string.IsNullOrEmpty(args))
			{
                int startIdx = args.IndexOf(stFull) + stFull.Length;
                char[] delimitingCharacters;
				string stRemainder;
				if( args.ElementAt(startIdx+1) == '"' || args.ElementAt(startIdx+1) == '\'' )
				{
					stRemainder = args.Substring(startIndex : startIdx+2);
					delimitingCharacters = new[] { '"', '\''};
				}
				else
				{
					stRemainder = args.Substring(startIndex : startIdx+1);
					delimitingCharacters = new[] { ' '};
				}

				for(int i=0; i<stRemainder.Length; i++)
				{
					if( delimitingCharacters.Contains(stRemainder.ElementAt(i)) )
					{
						return stRemainder.Substring(startIndex : 0, length : i);
					}
					// Reaching the last character without a delimiter returns the whole remainder.
					if (i == stRemainder.Length-1)
					{
						return stRemainder;
					}
				}
			}

            return null;
        }

	    /// <summary>
	    /// The process command line after the executable name. A leading quote ends the name at the
	    /// matching quote; otherwise the first space ends it. So app.exe --verbose gives --verbose,
	    /// and "C:\p\app.exe" --verbose gives " --verbose" with its leading space. An unquoted name
	    /// with no arguments gives an empty string.
	    /// </summary>
	    static string CommandLineWithoutExeName
	    {
	        get
	        {
	            string args = Environment.CommandLine;

	            if (string.IsNullOrEmpty(args))
	            {
	                return string.Empty;
	            }

	            int exeLength = -1;
	            switch (args[0])
	            {
	                case '\"':
	                    exeLength = args.IndexOf('\"', 1);
	                    break;
	                case '\'':
	                    exeLength = args.IndexOf('\'', 1);
	                    break;
	                default:
	                    exeLength = args.IndexOf(' ', 1);
	                    break;
	            }

	            if (exeLength < 0 || exeLength >= args.Length)
	            {
	                return string.Empty;
	            }

	            return args.Substring(exeLength + 1);
	        }
        }

		/// <summary>
		/// Appends one line, source;dest or :MVsource;dest for a move, to the component manager's
		/// bootstrapped copy-operations file. The launcher later splits these lines and performs
		/// them in DoDelayedCopy.
		/// </summary>
		static void WriteIntoBootStrapFile(string source, string dest, bool move)
	    {
	        string bootstrallCommand = source + ";" + dest;
	        string bootstrallCommandMove = ":MV" + source + ";" + dest;
	        string dataToWrite = move ? bootstrallCommandMove : bootstrallCommand;
	        using (StreamWriter sw = new StreamWriter(LongPathFile.Open(ComponentManager.Singleton.BootStrappedCopyOperationsFile, FileMode.Append, FileAccess.Write, FileShare.Read, 1024, FileOptions.None)))
	        {
	            sw.WriteLine(dataToWrite);
	        }
        }
    }
}
