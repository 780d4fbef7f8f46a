/*
 * Implements a command-line tool that installs, uninstalls and inspects plug-ins and edits
 * profiles through the ComponentManager singleton. InnerMain parses the command line and lets
 * exactly one option choose an action. Modifier options (gacsearchpath, culture, additionalfolder,
 * bootstrapfile, callingprocessid) only adjust that action. It then may take a system-wide named
 * mutex, initializes the component manager and dispatches to one static handler per action. Each
 * handler returns the process exit code: 0 for success, 1 for a reported failure, and 2 when
 * manager startup, an install's type loading or GAC reference resolution throws. Install-related
 * handlers set flags and a trace listener on the singleton and clear them again in finally blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.XPath;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

using Debug = System.Diagnostics.Debug;

namespace PELTELOR.ElreVia.IPMCLI
{
	/// <summary>
	/// Static command host. Its only shared state is the mutex field and the preparation folder
	/// path. Every other value travels from InnerMain to the handlers as arguments.
	/// </summary>
	class IpmCliCommands
	{
		/// <summary>
		/// Set only when the chosen action keeps bTryMutex true. It stays null for the
		/// deferinstall, deferinstalldisablereferencechecks, deferinstallprepare and
		/// cleanupdeferinstall options, and InnerMain's finally block releases it only when it is
		/// non-null.
		/// </summary>
		static Mutex	s_mutex = null;

		/// <summary>
		/// One value per command. Unknown remains when no action option or cdi switch was given,
		/// and the dispatch switch then prints the usage text and exits with 1. Each
		/// _DisableReferenceChecks value dispatches to Install with its first flag set.
		/// </summary>
		enum Action
		{
			Install,
			Install_DisableReferenceChecks,
			DeferInstall,
			DeferInstall_DisableReferenceChecks,
			DeferInstall_Prepare,
			CompleteDeferredInstallations,
			CleanUpDeferredInstallations,
			Uninstall,
			File,
			DumpTypes,
			DumpTypesXml,
			DumpPrelim,
			DumpSerializationInfo,
			CleanupProfile,
			CheckRTProt,
			SetStartupCulture,
			AddExtension,
			RemoveExtension,
			AddPlugIn,
			RemovePlugIn,
			CheckProfile,
			CheckProfile2,
			ResolveGacReferences,
			CheckOLH,
			UpdatePlugIn,
			InstallCompatibilityInterface,
            Unknown
        }

		/// <summary>
		/// Looks up localized console messages by key from the Strings resources. Several entries
		/// are format strings whose placeholders are filled by Console.WriteLine or string.Format
		/// at the call site.
		/// </summary>
		static ResourceManager s_resourceMgr = new ResourceManager(typeof(Strings));
        /// <summary>
        /// Assigned by PrepareDeferredInstall as the "Prepare" subfolder of the deferred install
        /// folder. CompleteDeferredInstallations builds the same path on its own instead of reading
        /// this field.
        /// </summary>
        static string DeferredPreparationFolder = string.Empty;

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Should be resolved with CDS-77810")]
		internal static int InnerMain(string[] args)
		{
			// Starts at 1, so every early return before dispatch reports failure.
			int nResult = 1;

			Console.WriteLine(((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), false)).Title);
			Console.WriteLine(((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute), false)).Copyright);
			Console.WriteLine();

			// No arguments at all prints the usage text and exits with 1.
			if (args != null && args.Length >= 1)
			{
                // Defaults to true. Only the deferred-install variants and the deferred cleanup
                // clear it, so every other command runs under the mutex.
                bool bTryMutex = true;
                try
                {
				    CommandLine	commandLine = new CommandLine();
				    if (commandLine.HasError == true)
				    {
					    Console.WriteLine(commandLine.Error);
					    nResult = 1;
					    return nResult;
				    }

				    StringDictionary			switches = commandLine.Switches;
				    string[]					aSubjects = commandLine.Subjects;
				    string[]					aOptions = commandLine.Options;

				    // Subjects are bare words that are not options. The first one is named in the
				    // error, and the run stops with 1.
				    if (aSubjects != null && aSubjects.Length > 0)
				    {
					    Console.WriteLine(s_resourceMgr.GetString("UnrecognizedSubject"), aSubjects[0]);
					    return nResult;
				    }

				    string		stValue = null;
				    Action		action = Action.Unknown;
				    bool		bContainsAction = false;
				    // Passed to InitializeComponentManager. The false value, set for
				    // deferinstallprepare, installcompatibilityinterface and setstartupculture,
				    // skips the plug-in cache initialization.
				    bool		bHandlesPlugInCaching = true;
				    // True only for actions that accept the gacsearchpath modifier: the install
				    // variants, deferred install, prepare, cleanup, file, resolvegacreferences and
				    // the cdi switch. Any other action combined with gacsearchpath is rejected
				    // after initialization.
				    bool		commandNeedsSpecialComponentManager = false;
				    string[]	sAdditionalGacSearchPathes = null;
				    bool		bContainsCulture = false;
				    string 		stCulture = null;
				    bool		bAllowDowngrade = false;
				    string		additionalFolder = null;
				    string		bootstrapfile = null;

				    // cdi is read as a switch, not as an option, so it does not set
				    // bContainsAction. An action option later in the loop therefore replaces it
				    // without a "more than one option" error.
				    if(commandLine.ContainsSwitch("cdi") || commandLine.ContainsSwitch("completedeferredinstallations"))
				    {
                        action = Action.CompleteDeferredInstallations;
                        commandNeedsSpecialComponentManager = true;
                    }

				    foreach (string key in aOptions)
				    {
					    // Marks whether the current option counts as an action. The modifier cases
					    // reset it to false, so they can be combined with any one action.
					    bool bContains = true;
					    switch (key)
					    {
						    case "i":
						    case "install":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.Install;
                                if (Assembly.GetEntryAssembly().GetName().Version < new Version(3, 4, 0, 0))
                                {
                                    action = Action.Install_DisableReferenceChecks;
                                }
							    commandNeedsSpecialComponentManager = true;
							    break;
						    case "di":
						    case "deferinstall":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.DeferInstall;
							    commandNeedsSpecialComponentManager = true;

							    // Not recommended...
							    bTryMutex = false;
							    break;
						    case "didrc":
						    case "deferinstalldisablereferencechecks":
							    {
								    stValue = commandLine.GetOptionValue(key);
								    action = Action.DeferInstall_DisableReferenceChecks;
								    commandNeedsSpecialComponentManager = true;

								    // Not recommended...
								    bTryMutex = false;
							    }
							    break;
						    case "dip":
						    case "deferinstallprepare":
							    {
								    stValue = commandLine.GetOptionValue(key);
								    action = Action.DeferInstall_Prepare;
								    commandNeedsSpecialComponentManager = true;
								    // Preparation only writes a request file, so it runs without
								    // the mutex. The following line also skips plug-in cache
								    // initialization for it.
								    bTryMutex = false;
								    bHandlesPlugInCaching = false;
							    }
                                break;
						    case "cldi":
						    case "cleanupdeferinstall":
							    {
								    stValue = commandLine.GetOptionValue(key);
								    action = Action.CleanUpDeferredInstallations;
								    commandNeedsSpecialComponentManager = true;

								    // Not recommended...
								    bTryMutex = false;
							    }
							    break;
						    case "idrc":
						    case "installdisablereferencechecks":
							    {
								    stValue = commandLine.GetOptionValue(key);
								    action = Action.Install_DisableReferenceChecks;
								    commandNeedsSpecialComponentManager = true;
							    }
							    break;
						    case "u":
						    case "uninstall":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.Uninstall;
							    break;
						    case "f":
						    case "file":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.File;
							    commandNeedsSpecialComponentManager = true;
							    break;
						    case "ici":
						    case "installcompatibilityinterface":
								stValue = commandLine.GetOptionValue(key);
							    action = Action.InstallCompatibilityInterface;
								bHandlesPlugInCaching = false;
							    break;
						    case "dumptypes":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.DumpTypes;
							    break;
						    case "dumptypesxml":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.DumpTypesXml;
							    break;
						    case "dumpprelim":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.DumpPrelim;
							    break;
						    case "dumpserializationinfo":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.DumpSerializationInfo;
							    break;
						    case "cleanupprofile":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.CleanupProfile;
							    break;
						    case "checkrtprot":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.CheckRTProt;
							    break;
						    case "setstartupculture":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.SetStartupCulture;
								bHandlesPlugInCaching = false;
							    break;
						    case "addextension":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.AddExtension;
							    break;
						    case "removeextension":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.RemoveExtension;
							    break;
						    case "addplugin":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.AddPlugIn;
							    break;
						    case "removeplugin":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.RemovePlugIn;
							    break;
						    case "checkprofile":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.CheckProfile;
							    break;
						    case "checkprofile2":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.CheckProfile2;
							    break;
						    case "resolvegacreferences":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.ResolveGacReferences;
							    commandNeedsSpecialComponentManager = true;
							    break;
						    case "checkolh":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.CheckOLH;
							    bContainsCulture = true;
							    break;
						    case "gacsearchpath":
							    // A second gacsearchpath option is refused with exit code 1.
							    if (sAdditionalGacSearchPathes != null)
							    {
								    Console.WriteLine(s_resourceMgr.GetString("MoreThanOneOption"));
								    return 1;
							    }
							    string sGacSearchPath = commandLine.GetOptionValue("gacsearchpath");
							    // A null, empty or whitespace-only value is reported with the
							    // invalid-path message and exit code 1.
							    if (String.IsNullOrWhiteSpace(sGacSearchPath))
							    {
								    Console.WriteLine(string.Format(s_resourceMgr.GetString("InvalidGACSearchPath"), sGacSearchPath));
								    return 1;
							    }
							    // Example: "C:\a;C:\b" yields two paths. They are added to the
							    // manager only after initialization succeeds.
							    sAdditionalGacSearchPathes = sGacSearchPath.Split(';');
							    bContains = false;
							    break;
						    case "culture":
								// Only one culture option is accepted. Its value is checked
								// against the chosen action after the loop.
								if (stCulture != null)
							    {
								    Console.WriteLine(s_resourceMgr.GetString("MoreThanOneOption"));
								    return 1;
							    }
							    stCulture = commandLine.GetOptionValue("culture");
							    bContains = false;
							    break;						
						    case "updateplugin":
							    stValue = commandLine.GetOptionValue(key);
							    action = Action.UpdatePlugIn;
							    break;
						    case "af":
						    case "additionalfolder":
                                // An empty value is turned into null, so
                                // InitializeComponentManager does not set an additional root
                                // folder.
                                additionalFolder = commandLine.GetOptionValue(key);
                                if (String.IsNullOrEmpty(additionalFolder))
                                    additionalFolder = null;
							    bContains = false;
							    break;
						    case "bootstrapfile":
                                bootstrapfile = commandLine.GetOptionValue(key);
                                // The boot-strap path is applied at once, during parsing and
                                // before InitializeComponentManager creates the manager. An empty
                                // value ends the run with 1.
                                if (!string.IsNullOrEmpty(bootstrapfile))
                                    ComponentManager.SetBootStrapFilePath(bootstrapfile);
                                else
                                {
                                    Console.WriteLine(s_resourceMgr.GetString("BootStrapFileDoesNotExist"));
                                    return 1;
                                }
							    bContains = false;
							    break;						
						    // Any option not matched by a case stops the run with the
						    // unrecognized-option message and exit code 1.
						    default:
							    Console.WriteLine(s_resourceMgr.GetString("UnrecognizedOption"), key);
							    return 1;
						    // Accepted and ignored. Its value is never read, and as a modifier it
						    // does not count as an action.
						    case "callingprocessid":
							    bContains = false;
							    break;
					    }
					    // Example: "-i a.dll -u x" sets bContainsAction on the first option, so
					    // the second action option returns 1 with the more-than-one message.
					    if (bContains && bContainsAction)
					    {
						    Console.WriteLine(s_resourceMgr.GetString("MoreThanOneOption"));
						    return 1;
					    }
					    bContainsAction |= bContains;
				    }

                    if (bTryMutex == true)
					{
						bool createdNew;

						// Creates or opens the machine-wide mutex and asks for initial ownership.
						// If another process already holds it, createdNew is false and WaitOne
						// blocks until that process releases it.
						s_mutex = new Mutex(true, "Global\\TorreLorIpm", out createdNew);
                        if (!createdNew)
                            s_mutex.WaitOne();
                    }
                    // Setup runs only after all parsing checks pass. A non-zero result (2) is
                    // returned before any action runs, and the finally block still releases the
                    // mutex.
                    nResult = InitializeComponentManager(bHandlesPlugInCaching, additionalFolder);
					if (nResult != 0)
						return nResult;

					// Search paths are added only after initialization has returned 0, and only
					// for actions that set commandNeedsSpecialComponentManager. Any other action
					// fails with exit code 1.
					if (sAdditionalGacSearchPathes != null)
					{
						if (commandNeedsSpecialComponentManager)
						{
							foreach (string sGacSearchPathItem in sAdditionalGacSearchPathes)
							{
								ComponentManager.Singleton.AdditionalGacSearchPathesDuringInstall.Add(sGacSearchPathItem);
							}
						}
						else
						{
							Console.WriteLine(s_resourceMgr.GetString("GacSearchPathInvalidForCommand"));
							return 1;
						}
					}

					// The culture option is both allowed and required only for checkolh. Using it
					// with another action, or leaving it out for checkolh, exits with 1.
					if(stCulture != null)
					{
						if (!bContainsCulture)
						{
							Console.WriteLine(s_resourceMgr.GetString("CultureInvalidForCommand"));
							return 1;
						}
					}
					else
					{
						if (bContainsCulture)
						{
							Console.WriteLine(s_resourceMgr.GetString("CultureRequiredForCommand"));
							return 1;
						}
					}

					// Only UpdatePlugIn reads this flag. Every other action ignores it.
					if (commandLine.ContainsSwitch("allowdowngrade"))
					{
						bAllowDowngrade = true;
					}

					switch (action)
                    {
						case Action.Install:
							nResult = Install(stValue, false, false);
							break;
						case Action.Install_DisableReferenceChecks:
							nResult = Install(stValue, true, false);
							break;
						case Action.DeferInstall_Prepare:
							nResult = PrepareDeferredInstall(stValue);
							break;
						case Action.DeferInstall:
							nResult = Install(stValue, false, true);
							break;
						case Action.DeferInstall_DisableReferenceChecks:
							nResult = Install(stValue, true, true);
							break;
						case Action.CompleteDeferredInstallations:
							nResult = CompleteDeferredInstallations();
							break;
						case Action.CleanUpDeferredInstallations:
							// keepPrepared is true only when the value is "true" in any letter
							// case, because true.ToString() gives "True". A missing or different
							// value passes false.
							nResult = CleanUpDeferredInstallations(String.Equals(stValue, true.ToString(), StringComparison.OrdinalIgnoreCase));
							break;
						case Action.Uninstall:
							nResult = Uninstall(stValue);
							break;
						case Action.File:
							nResult = File(stValue);
							break;
						case Action.DumpTypes:
							nResult = DumpTypes(stValue);
							break;
						case Action.DumpTypesXml:
							nResult = DumpTypesXml(stValue);
							break;
						case Action.DumpPrelim:
							nResult = DumpPrelim(stValue);
							break;
						case Action.DumpSerializationInfo:
							nResult = DumpSerializationInfo(stValue);
							break;
						case Action.CleanupProfile:
							nResult = CleanupProfile(stValue);
							break;
						case Action.CheckRTProt:
							nResult = CheckRuntimeProtection(stValue);
							break;
						case Action.SetStartupCulture:
							nResult = SetStartupCulture(stValue);
							break;
						case Action.AddExtension:
							nResult = AddExtension(stValue);
							break;
						case Action.RemoveExtension:
							nResult = RemoveExtension(stValue);
							break;
						case Action.AddPlugIn:
							nResult = AddPlugIn(stValue);
							break;
						case Action.RemovePlugIn:
							nResult = RemovePlugIn(stValue);
							break;
						case Action.CheckProfile:
							nResult = CheckProfile(stValue);
							break;
						case Action.CheckProfile2:
							nResult = CheckProfile2(stValue);
							break;
						case Action.ResolveGacReferences:
							nResult = ResolveGacReferences(stValue);
							break;
						case Action.CheckOLH:
							nResult = CheckOLH(stValue, stCulture);
							break;
						case Action.UpdatePlugIn:
							nResult = UpdatePlugIn(stValue, bAllowDowngrade);
							break;
						case Action.InstallCompatibilityInterface:
							nResult = InstallCompatibilityInterface(stValue);
							break;
						// Reached when no action was chosen, for example when only modifiers were
						// given. It prints the usage text and returns 1.
						default:
							Console.WriteLine(s_resourceMgr.GetString("CommandLineUsage"));
							nResult = 1;
							break;
					}
				}
				finally
				{
					// Releases the mutex only if this process created or acquired it. Early
					// returns after parsing also pass through this block.
					if (s_mutex != null)
						s_mutex.ReleaseMutex();
				}
			}
			else
			{
				Console.WriteLine(s_resourceMgr.GetString("CommandLineUsage"));
				nResult = 1;
			}

			return nResult;
		}

		/// <summary>
		/// Hands the value to the manager's compatibility-interface install. Any exception is
		/// printed and gives 1; this path skips plug-in cache initialization.
		/// </summary>
		static int InstallCompatibilityInterface(string stValue)
		{
			try
			{
				ComponentManager.Singleton.InstallCompatibilityInterface(stValue);
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Builds the ComponentManager3 and, when requested, fills its plug-in cache. Returns 0 on
		/// success and 2 on any exception, after printing the message.
		/// </summary>
		static int InitializeComponentManager(bool bNeedPlugInCacheInitialization, string stAdditionalFolder)
		{
            // The additional root folder is set before the manager is constructed. Null or empty
            // leaves it unset.
            if (!String.IsNullOrEmpty(stAdditionalFolder))
                ComponentManager.SetAdditionalRootFolder(stAdditionalFolder);

            ComponentManager3 cm = new ComponentManager3();
			try
			{
				if (bNeedPlugInCacheInitialization)
				{
					bool	needToScanNotInstalledPlugins;
					// The out flag about plug-ins that are not installed is read by nothing here.
					cm.InitializePlugInCache(null, null, out needToScanNotInstalledPlugins);
				}
			}
			catch(ReflectionTypeLoadException ex)
			{
				Console.WriteLine(ex.Message);
				Console.WriteLine();
				// A type-load failure prints the summary message, a blank line, then each loader
				// exception message.
				foreach (Exception e in ex.LoaderExceptions)
				{
					Console.WriteLine(e.Message);
				}
				return 2;
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
				return 2;
			}
			return 0;
		}

		/// <summary>
		/// Resolves the plug-in's assembly references and prints them grouped by resolution type.
		/// Returns 1 if any reference carries the FailedAndNotExistsInGac flag, 2 if resolution
		/// throws, and 0 otherwise. The redirect output is not used.
		/// </summary>
		static int ResolveGacReferences(string stValue)
		{
			try
			{
				ICollection<string> redirect;
				ICollection<ComponentManager.ReferencedAssembly> references = ComponentManager.Singleton.ResolvePluginDependencies(stValue, out redirect);
				PrintReferences("Main Plugin: {0}", references, ComponentManager.ReferencedAssembly.AssemblyResolutionType.IpmPlugInAssembly);
				PrintReferences("Interfaces: {0}", references, ComponentManager.ReferencedAssembly.AssemblyResolutionType.Interface); 
				PrintReferences("GAC Binaries: {0}", references, ComponentManager.ReferencedAssembly.AssemblyResolutionType.Binary); 
				PrintFailedReferences("Failed (but exist in GAC): {0}", references, ComponentManager.ReferencedAssembly.AssemblyResolutionType.FailedButExistsInGac); 
				PrintFailedReferences("Failed: {0}", references, ComponentManager.ReferencedAssembly.AssemblyResolutionType.Failed); 
				foreach (ComponentManager.ReferencedAssembly reference in references)
				{
					// HasFlag tests bits, while the printers match types exactly. A combined value
					// can therefore fail the run without being listed under any printed group.
					if (reference.ResolutionType.HasFlag(ComponentManager.ReferencedAssembly.AssemblyResolutionType.FailedAndNotExistsInGac))
						return 1;
				}
				return 0;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 2;
			}
		}

		/// <summary>
		/// Prints the count line, then each reference of exactly this type with its full name and
		/// failure explanation instead of a location.
		/// </summary>
		private static void PrintFailedReferences(string stTitle, ICollection<ComponentManager.ReferencedAssembly> references, ComponentManager.ReferencedAssembly.AssemblyResolutionType type)
		{
			PrintCount(stTitle, references, type);
			foreach (ComponentManager.ReferencedAssembly reference in references)
			{
				if (reference.ResolutionType == type)
				{
					Console.WriteLine(string.Format(@"{0}: {1}", reference.FullName, reference.Explanation));
				}
			}
		}

		/// <summary>
		/// Counts references whose resolution type equals the given value exactly. The title is a
		/// composite format, and the count fills its {0}.
		/// </summary>
		private static void PrintCount(string stTitle, ICollection<ComponentManager.ReferencedAssembly> references, ComponentManager.ReferencedAssembly.AssemblyResolutionType type)
		{
			int cnt = 0;
			foreach (ComponentManager.ReferencedAssembly reference in references)
			{
				if(reference.ResolutionType == type)
					cnt++;
			}
			Console.WriteLine(stTitle, cnt);
		}

		/// <summary>
		/// Prints the count, then each matching reference with its location, followed by its
		/// related files indented three spaces, each with type and relative path.
		/// </summary>
		private static void PrintReferences(string stTitle, ICollection<ComponentManager.ReferencedAssembly> references, ComponentManager.ReferencedAssembly.AssemblyResolutionType type)
		{
			PrintCount(stTitle, references, type);
			foreach (ComponentManager.ReferencedAssembly reference in references)
			{
				if (reference.ResolutionType == type)
				{
					Console.WriteLine(string.Format(@"{0}: {1}", reference.FullName, reference.Location));
					foreach (ComponentManager.RelatedFile file in reference.RelatedFiles)
					{
						Console.WriteLine(string.Format(@"   {0}: {1}", file.Type, file.RelPath));
					}
				}
			}
		}

        /// <summary>
        /// Generate Prepared Installation
        /// </summary>
        /// <param name="value">Path to plugin</param>
		static int PrepareDeferredInstall(string value)
        {
            // Records a deferred install request as a text file in the Prepare folder, so a later
            // cdi run can replay it. Returns 0 when the file was written and 1 on any exception,
            // which includes a missing plug-in file when reading its version info.
            try
            {
                Trace.Listeners.Add(CMTraceListener.SINGLETON);
                DeferredPreparationFolder = Path.Combine(ComponentManager.Singleton.DeferredInstallFolder, "Prepare");
                if (!Directory.Exists(DeferredPreparationFolder))
                    Directory.CreateDirectory(DeferredPreparationFolder);

                string plugInName = Path.GetFileName(value);

                string versionInformation = FileVersionInfo.GetVersionInfo(value).FileVersion + "_" + plugInName;
                string preparationFile = Path.Combine(DeferredPreparationFolder, "prepare_" + versionInformation + ".txt");

                // An existing request for the same version and name is replaced, not duplicated,
                // and the message reports the overwrite.
                if (System.IO.File.Exists(preparationFile))
                    Console.WriteLine("PrepareDeferredInstall: override existing prepare file for (" + plugInName + ") ");
                // The file holds a single line, the plug-in path exactly as given.
                // ProcessPreparedInstallation reads back only this first line.
                using (StreamWriter sw = System.IO.File.CreateText(preparationFile))
                    sw.WriteLine(value);

                if (System.IO.File.Exists(preparationFile))
                    Console.WriteLine("PrepareDeferredInstall: succeeded (" + plugInName + ") ");

                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("PrepareDeferredInstall failed: (" + value + "): " + e.Message);
                return 1;
            }
			finally
			{
				// The trace listener is removed on both the success and the failure path, so it
				// does not stay attached to later trace output.
				Trace.Listeners.Remove(CMTraceListener.SINGLETON);
			}
        }

		/// <summary>
		/// Shared by the install, deferred-install and file commands. It installs now or queues the
		/// install, depending on deferInstall. Returns 0 when the manager returns a non-null
		/// result, 1 for a null result or a general exception, and 2 for a type-load failure after
		/// listing the loader messages.
		/// </summary>
		static int Install(string value, bool disableReferenceChecks, bool deferInstall)
        {
			try
			{
				//enable special behaviour at install time
    			ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = true;
				// Turns reference checks off only when asked. The finally block sets the flag back
				// to false either way.
				if (disableReferenceChecks)
					ComponentManager.Singleton.DisableReferenceChecksDuringInstall = true;

				// CMTraceListener receives trace output only while the install runs.
				Trace.Listeners.Add(CMTraceListener.SINGLETON);
   				if ((deferInstall ? ComponentManager.Singleton.DeferInstallPlugIn(value) : ComponentManager.Singleton.InstallPlugIn(value)) != null)
				{
					Console.WriteLine(s_resourceMgr.GetString("InstallPlugInSucceeded"));
					return 0;
				}
                Console.WriteLine(s_resourceMgr.GetString("InstallPlugInFailed"));
                return 1;
            }
            catch (ReflectionTypeLoadException rtlex)
            {
                Console.WriteLine(rtlex.Message);
                Console.WriteLine();
                foreach (Exception e in rtlex.LoaderExceptions)
                {
                    Console.WriteLine(e.Message);
                }
                return 2;
            }
            catch (Exception e)
            {
                Console.WriteLine("Install: (" + value + "): " + e.Message);
                return 1;
            }
			finally
			{
    			// Both flags are reset to false, not to their earlier values, so a following
    			// Install call in the same process (as with the file command) starts clean.
    			ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = false;
				ComponentManager.Singleton.DisableReferenceChecksDuringInstall = false;
				Trace.Listeners.Remove(CMTraceListener.SINGLETON);
			}
        }
        /// <summary>
        /// Cleanup deferred installation if exception occurred during installation
        /// </summary>
        static int CleanUpDeferredInstallations(bool keepPrepared)
        {
            // Clears the boot-strap path with null before asking the manager to clean up.
            // keepPrepared is forwarded unchanged, and the result is 0 once the call returns.
            ComponentManager.SetBootStrapFilePath(null);
            ComponentManager.Singleton.CleanUpDeferredPlugInInstallation(keepPrepared);
            return 0;
        }
        /// <summary>
        /// Complete deferred installation: 
        /// 1) Pre-Processing all installation requests
        /// 2) Execute all installation requests
		/// 3) Cleanup Deferred Installation Folder
        /// </summary>
        static int CompleteDeferredInstallations()
		{
			// Replays prepared requests and completes queued installs while unresolved assemblies
			// found in the GAC are allowed. Both phases add their errors to one list, and the exit
			// code is 0 only when that list stays empty.
			try
			{
    			ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = true;
				Trace.Listeners.Add(CMTraceListener.SINGLETON);
                // This is the same folder that PrepareDeferredInstall writes to, derived here from
                // DeferredInstallFolder.
                string prepareFolder = Path.Combine(ComponentManager.Singleton.DeferredInstallFolder, "Prepare");
                IList<Exception> exceptions = new List<Exception>();
                ProcessPreparedInstallation(prepareFolder, exceptions);
                // Receives the list of errors already gathered from the prepared requests and adds
                // its own. The returned list names the installed plug-ins.
                IList<PlugInInformation> plugIns = ComponentManager.Singleton.CompleteDeferredPlugInInstallations(exceptions);
                
                Console.WriteLine(string.Format(s_resourceMgr.GetString("InstallPlugInsSucceeded"), plugIns.Count));
                foreach (PlugInInformation plugIn in plugIns)
                    Console.WriteLine("\t" + plugIn.Name);

                // The failure heading is printed even when no exception follows it.
                Console.WriteLine(s_resourceMgr.GetString("InstallPlugInsFailed"));
				foreach (Exception e in exceptions)
				{
					Console.WriteLine("\t" + e.Message);
				}
				return exceptions.Count == 0 ? 0 : 1;
			}
			catch (Exception e)
			{
				Console.WriteLine("CompleteDeferredInstallations:" + e.Message);
				return 1;
			}
			finally
			{
    			ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = false;
				Trace.Listeners.Remove(CMTraceListener.SINGLETON);
			}
        }

        /// <summary>
        /// Replays every request file in the prepare folder through DeferInstallPlugIn and prints
        /// progress. One failing entry is added to the error list and does not stop the others. A
        /// missing folder returns at once, leaving the list unchanged.
        /// </summary>
        private static void ProcessPreparedInstallation(string prepareFolder, IList<Exception> exceptions)
        {

            if (!Directory.Exists(prepareFolder))
                return;

            Console.WriteLine(String.Format("Start processing deferred installations: {0}", DateTime.Now));
            string[] preparedFiles = Directory.GetFileSystemEntries(prepareFolder);
            int total = preparedFiles.Length;
            int passed = 1;
            int sum = 0;
            foreach (string preparedFile in preparedFiles)
            {
                // Progress is computed before each entry is processed, in integer percent.
                // Example: with 4 entries it shows 25, 50, 75, then 100. An empty folder never
                // enters the loop, so total is never zero here.
                sum = (passed * 100) / total;
                Console.WriteLine(String.Format("Processing deferred installations ({0} of {1}; {2}%)", passed, total, sum));
                try
                {
                    using (StreamReader sr = System.IO.File.OpenText(preparedFile))
                    {
                        // Only the first line is used as the plug-in path, matching the single
                        // line that PrepareDeferredInstall writes.
                        string plugInFile = sr.ReadLine();
                        // Queues the path through the same call that the deferinstall option uses,
                        // before the caller completes the deferred installations.
                        ComponentManager.Singleton.DeferInstallPlugIn(plugInFile);
                    }
                    passed++;
                }
                catch (Exception e)
                {
                    // do not let stop the operation just continue
                    exceptions.Add(e);
                    // The counter still advances, so the numbering stays in step with the file
                    // list.
                    passed++;
                    continue;
                }
            }
            Console.WriteLine(String.Format("Finished processing deferred installations: {0}", DateTime.Now));
        }

        static int Uninstall(string stValue)
		{
			try
			{
				PlugInName	plugInName = null;

				string[] Parts = stValue.Split(',');
				// Exactly two comma-separated parts are required. A value with no comma, or with
				// more than one, leaves plugInName null.
				if (Parts != null && Parts.Length == 2)
				{
					try
					{
						// Parse errors in either part are swallowed here, leaving plugInName null
						// for the check that follows.
						plugInName = new PlugInName(new Guid(Parts[0]), new Version(Parts[1]));
					}
					catch
					{
					}
				}

				if (plugInName == null)
				{
					Console.WriteLine(s_resourceMgr.GetString("InvalidPlugInName"));
					return 1;
				}

				ComponentManager.Singleton.UninstallPlugIn(plugInName);
				Console.WriteLine(s_resourceMgr.GetString("UninstallPlugInSucceeded"));
				return 0;
			}
			catch (Exception e)
			{
				Console.WriteLine("Uninstall: (" + stValue + ") " + e.Message);
				return 1;
			}
		}

		/// <summary>
		/// Treats each line of the given file as a plug-in path and installs it with default flags.
		/// A failing line does not stop the following ones. Returns 1 if any install failed and 0
		/// otherwise, including for an empty file.
		/// </summary>
		static int File(string stValue)
		{
			bool	success = true;

			using (StreamReader sr = new StreamReader(stValue))
			{
				String line = sr.ReadLine();
				while (line != null)
				{
					Console.WriteLine();
					Console.WriteLine("{0}...", line);
					// The &= keeps success false once any install has failed, while the loop
					// continues with the next line.
					success &= (Install(line, false, false) == 0);
					line = sr.ReadLine();
				}
			}

			if (!success)
				return 1;

			return 0;
		}

		/// <summary>
		/// Writes a text report of every type in the plug-in cache at its newest version, sorted by
		/// type name, with interfaces, system interface and owning plug-in. Returns 0 on success
		/// and 1 on any exception. The writer is closed in finally.
		/// </summary>
		static int DumpTypes(string stValue)
		{
			TextWriter		textWriter = null;

			try
			{
				textWriter = new StreamWriter(stValue);
				Debug.Assert(textWriter != null);

				Hashtable	typeInfoOfName = new Hashtable();

				foreach (Guid guidType in ((ComponentManager)ComponentManager.Singleton).PlugInCache.GetTypesFast())
				{
					TypeInformation		typeInformation = ((ComponentManager)ComponentManager.Singleton).PlugInCache.GetTypeInformation(guidType, new NewestVersionConstraint());
					// Keyed by type name, so when two GUIDs report the same name the later one
					// replaces the earlier. Types without information at the newest version are
					// skipped.
					if (typeInformation != null)
						typeInfoOfName[typeInformation.TypeName] = typeInformation;
				}

				ArrayList	sortedTypeNames = new ArrayList(typeInfoOfName.Keys);
				// ArrayList.Sort uses the default comparer, which orders the names
				// culture-sensitively.
				sortedTypeNames.Sort();

				foreach (string stTypeName in sortedTypeNames)
				{
					TypeInformation		typeInfo = (TypeInformation)typeInfoOfName[stTypeName];
					Debug.Assert(typeInfo != null);
					bool				bFirstLine = true;

					textWriter.WriteLine();
					textWriter.WriteLine(@"--------------------------------------------------------------------------------");
					textWriter.WriteLine("Type name:        " + stTypeName);
					textWriter.WriteLine("Type GUID:        " + typeInfo.TypeGuid.ToString("B"));
					textWriter.Write("Interfaces:       ");

					// The first interface goes on the label line. The rest are padded with 18
					// spaces to line up under it.
					ArrayList	sortedItfNames = new ArrayList(typeInfo.ItfTypes);
					sortedItfNames.Sort();
					foreach (string stItfName in sortedItfNames)
					{
						if (bFirstLine)
						{
							textWriter.WriteLine(stItfName);
							bFirstLine = false;
						}
						else
						{
							textWriter.WriteLine("                  " + stItfName);
						}
					}

					if (typeInfo.SystemItf != null)
						textWriter.WriteLine("System interface: " + typeInfo.SystemItf);
					else
						textWriter.WriteLine("System interface: (none)");

					// Only owners of type OwningPlugInComponent yield a GUID. Others print
					// Guid.Empty in "B" format (in braces) and skip the title and company lines.
					Guid		guidOwner = typeInfo.OwningComponent is OwningPlugInComponent ? ((OwningPlugInComponent)typeInfo.OwningComponent).PlugInName.Guid : Guid.Empty;
					textWriter.WriteLine("PlugIn GUID:      " + guidOwner.ToString("B"));
					if (guidOwner != Guid.Empty)
					{
						// The owner's details come from its newest cached version, chosen by
						// NewestVersionConstraint over all of its cached versions.
						PlugInName	plugInName = new PlugInName(guidOwner, new NewestVersionConstraint().FindVersionFast(((ComponentManager)ComponentManager.Singleton).PlugInCache.GetPlugInVersionsFast(guidOwner)));
						PlugInInformation	plugInInformation = ((ComponentManager)ComponentManager.Singleton).PlugInCache.GetPlugInInformation(plugInName);
						textWriter.WriteLine("PlugIn title:     " + plugInInformation.Title);
						textWriter.WriteLine("PlugIn company:   " + plugInInformation.Company);
					}
				}

				return 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
			finally
			{
				if (textWriter != null)
					textWriter.Close();
			}
		}

		/// <summary>
		/// XML counterpart of DumpTypes with the same selection and sorting. The output is
		/// Types/Type elements holding Name, TypeGUID, Interfaces/Interface, SystemInterface,
		/// PlugInGUID and, for owned types, PlugInTitle and PlugInCompany. It has no catch block,
		/// and the using statement disposes the writer.
		/// </summary>
		static int DumpTypesXml(string stValue)
		{
			using (XmlTextWriter textWriter = new XmlTextWriter(stValue, Encoding.UTF8))
			{
				textWriter.Formatting = Formatting.Indented;

				Dictionary<string,TypeInformation>	typeInfoOfName = new Dictionary<string, TypeInformation>();

				foreach (Guid guidType in ((ComponentManager)ComponentManager.Singleton).PlugInCache.GetTypesFast())
				{
					TypeInformation		typeInformation = ((ComponentManager)ComponentManager.Singleton).PlugInCache.GetTypeInformation(guidType, new NewestVersionConstraint());
					if (typeInformation != null)
						typeInfoOfName[typeInformation.TypeName] = typeInformation;
				}

				List<string>	sortedTypeNames = new List<string>(typeInfoOfName.Keys);
				sortedTypeNames.Sort();

				textWriter.WriteStartDocument();
				textWriter.WriteStartElement("Types");

				foreach (string stTypeName in sortedTypeNames)
				{
					textWriter.WriteStartElement("Type");
					textWriter.WriteElementString("Name", stTypeName);
					textWriter.WriteElementString("TypeGUID", typeInfoOfName[stTypeName].TypeGuid.ToString("B"));

					textWriter.WriteStartElement("Interfaces");
					// Reads ItfTypesFast, where the text dump reads ItfTypes, and sorts a copy of
					// the names.
					List<string>	sortedItfNames = new List<string>(typeInfoOfName[stTypeName].ItfTypesFast);
					sortedItfNames.Sort();
					foreach (string stItfName in sortedItfNames)
					{
						textWriter.WriteElementString("Interface", stItfName);
					}
					textWriter.WriteEndElement(); // Interfaces

					// The SystemInterface element is left out entirely when there is none. The
					// text dump prints "(none)" instead.
					if (typeInfoOfName[stTypeName].SystemItf != null)
						textWriter.WriteElementString("SystemInterface", typeInfoOfName[stTypeName].SystemItf);

					Guid		guidOwner = typeInfoOfName[stTypeName].OwningComponent is OwningPlugInComponent ? ((OwningPlugInComponent)typeInfoOfName[stTypeName].OwningComponent).PlugInName.Guid : Guid.Empty;
					textWriter.WriteElementString("PlugInGUID", guidOwner.ToString("B"));
					if (guidOwner != Guid.Empty)
					{
						PlugInName	plugInName = new PlugInName(guidOwner, new NewestVersionConstraint().FindVersionFast(((ComponentManager)ComponentManager.Singleton).PlugInCache.GetPlugInVersionsFast(guidOwner)));
						PlugInInformation	plugInInformation = ((ComponentManager)ComponentManager.Singleton).PlugInCache.GetPlugInInformation(plugInName);
						textWriter.WriteElementString("PlugInTitle", plugInInformation.Title);
						textWriter.WriteElementString("PlugInCompany", plugInInformation.Company);
					}

					textWriter.WriteEndElement(); // Type
				}

				textWriter.WriteEndElement(); // Types
				textWriter.WriteEndDocument();

				return 0;
			}
		}

		/// <summary>
		/// For every profile, loads the plug-ins the profile selects, gathers the public types of
		/// their referenced assemblies that have no public key token, and writes every interface,
		/// enum member, class or delegate missing its Released attribute. Returns 0, or 1 on the
		/// first exception.
		/// </summary>
		static int DumpPrelim(string stValue)
		{
			TextWriter		textWriter = null;

			try
			{
				textWriter = new StreamWriter(stValue);
				Debug.Assert(textWriter != null);

				ProfileList	profileList = ComponentManager.Singleton.ProfileList;
				Debug.Assert(profileList != null);

				string[]	aProfiles = profileList.GetProfiles();
				Debug.Assert(aProfiles != null);

				foreach (string stProfileName in aProfiles)
				{
					// Switches the singleton's active profile. After the loop it is left on the
					// last profile in the list.
					ComponentManager.Singleton.ActiveProfileName = stProfileName;

					textWriter.WriteLine();
					textWriter.WriteLine(@"--------------------------------------------------------------------------------");
					textWriter.WriteLine("Preliminary types in profile '{0}'", stProfileName);
					textWriter.WriteLine(@"--------------------------------------------------------------------------------");

					Console.WriteLine();
					Console.WriteLine("Checking profile '{0}'...", stProfileName);

					// Hashtables serve as sets: keys are types or fields and values are null. A
					// type reached through several plug-ins of one profile is counted once.
					Hashtable	allInterfaces		= new Hashtable();
					Hashtable	allEnumMembers		= new Hashtable();
					Hashtable	allDelegates		= new Hashtable();
					Hashtable	allClasses			= new Hashtable();

					Guid[]		aGuidsPlugIns = ComponentManager.Singleton.PlugInCache.GetPlugIns();
					Debug.Assert(aGuidsPlugIns != null);
					Console.WriteLine("   {0} plug-ins", aGuidsPlugIns.Length);
					
					foreach (Guid guidPlugIn in aGuidsPlugIns)
					{
						IEnumerable<Version>	aVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(guidPlugIn);
						Debug.Assert(aVersions != null);
						// A plug-in without a constraint in the active profile, or without a
						// cached version that satisfies it, is skipped.
						VersionConstraint	versionConstraint = ComponentManager.Singleton.ActiveProfile.GetVersionConstraint(guidPlugIn);
						if (versionConstraint == null)
							continue;

						Version		version = versionConstraint.FindVersionFast(aVersions);
						if (version == null)
							continue;

						PlugInName				plugInName = new PlugInName(guidPlugIn, version);
						PlugInInformation			plugInInfo = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);
						Debug.Assert(plugInInfo != null);
						TypeInformation[]	aTypeInfos = plugInInfo.TypeInfos;
						Type				typePlugIn = null;
						if (aTypeInfos != null)
						{
							// The first type whose plug-in type loads gives the assembly. Load
							// failures are swallowed, and a plug-in with no loadable type is
							// skipped.
							foreach (TypeInformation typeInfo in aTypeInfos)
							{
								try
								{
									typePlugIn = ComponentManager.Singleton.GetPlugInType(typeInfo.TypeGuid, false);
									break;
								}
								catch
								{
								}
							}
						}

						if (typePlugIn == null)
							continue;

						Assembly	assembly = typePlugIn.Assembly;
						Debug.Assert(assembly != null);
						AssemblyName[]	arefs = assembly.GetReferencedAssemblies();

						if (arefs != null)
						{
							foreach (AssemblyName refname in arefs)
							{
								// Only check simple names (without public key token).
								if (refname.GetPublicKeyToken() == null || refname.GetPublicKeyToken().Length == 0)
								{
									// The handler is created for each referenced assembly and
									// removed in finally, so it affects only the single
									// Assembly.Load call below.
									ResolveEventHandler	handler = null;
									Assembly	dependant = null;
									try
									{
										handler = new ResolveEventHandler(
											delegate(object sender, System.ResolveEventArgs args)
											{
												try
												{
													// Looks for "<simple name>.dll" next to the plug-in
													// assembly's CodeBase location. It returns null when
													// the file is missing or on any error, after
													// printing the message.
													string dir = Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
													if (dir != null)
													{
														string sname = new AssemblyName(args.Name).Name;
														string check = Path.Combine(dir, sname + ".dll");

														// If file exists in plug-in folder and has no strong-name and is a .NET assembly,
														// this is a hub assembly.
														if (System.IO.File.Exists(check))
														{
															// Loads from the file's bytes, not its path.
															return Assembly.Load(System.IO.File.ReadAllBytes(check));
														}
													}
												}
												catch (Exception e)
												{
													Console.WriteLine(e.Message);
												}

												return null;
											}
										);

										// Subscribed just before the load, so the runtime can call
										// it when its default probing does not find the reference.
										AppDomain.CurrentDomain.AssemblyResolve += handler;
										dependant = Assembly.Load(refname);
									}
									finally
									{
										if (handler != null)
											AppDomain.CurrentDomain.AssemblyResolve -= handler;
									}

									// If the load returned null, the reference adds no types. An
									// exception thrown here or by Assembly.Load ends the whole
									// command with 1.
									Type[]	atypes = dependant != null ? dependant.GetTypes() : null;

									if (atypes != null)
									{
										foreach (Type type in atypes)
										{
											// Only public types are classified. The checks run in
											// order, so enums and delegates never reach the class
											// branch.
											if (type.IsPublic)
											{
												if (type.IsInterface)
												{
													allInterfaces[type] = null;
												}
												else if (type.IsEnum)
												{
													// Each named enum value is stored as its FieldInfo,
													// so members are checked one by one, not per enum.
													foreach (string name in type.GetEnumNames())
													{
														FieldInfo	field = type.GetField(name);
														allEnumMembers[field] = null;
													}
												}
												else if (typeof(Delegate).IsAssignableFrom(type))
												{
													allDelegates[type] = null;
												}
												else if (type.IsClass || IsStruct(type))
												{
													// Structs count as classes here, through IsStruct.
													allClasses[type] = null;
												}
											}			
										}
									}
								}
							}
						}
					}

					// Totals before filtering. The next block reduces them to the items without a
					// Released attribute.
					Console.WriteLine("   {0} interfaces total", allInterfaces.Count);
					Console.WriteLine("   {0} enum members total", allEnumMembers.Count);
					Console.WriteLine("   {0} classes total", allClasses.Count);
					Console.WriteLine("   {0} delegates total", allDelegates.Count);

					ArrayList	unreleasedInterfaces		= new ArrayList();
					ArrayList	unreleasedEnumMembers		= new ArrayList();
					ArrayList	unreleasedClasses			= new ArrayList();
					ArrayList	unreleasedDelegates			= new ArrayList();

					CollectUnreleasedInterfaces(allInterfaces, unreleasedInterfaces);
					CollectUnreleasedEnumMembers(allEnumMembers, unreleasedEnumMembers);
					CollectUnreleasedClasses(allClasses, unreleasedClasses);
					CollectUnreleasedDelegates(allDelegates, unreleasedDelegates);
					
					Console.WriteLine("   {0} interfaces not released", unreleasedInterfaces.Count);
					Console.WriteLine("   {0} enum members not released", unreleasedEnumMembers.Count);
					Console.WriteLine("   {0} classes not released", unreleasedClasses.Count);
					Console.WriteLine("   {0} delegates not released", unreleasedDelegates.Count);

					// Sorting by full name gives a stable order for comparing reports.
					unreleasedInterfaces.Sort();
					unreleasedEnumMembers.Sort();
					unreleasedClasses.Sort();
					unreleasedDelegates.Sort();

					// Each profile's section lists interfaces, then enum members, classes and
					// delegates.
					DumpPrelimeryResult(unreleasedInterfaces, 
					                    textWriter, 
					                    unreleasedEnumMembers,
					                    unreleasedClasses,
					                    unreleasedDelegates);
				}

				return 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
			finally
			{
				if (textWriter != null)
					textWriter.Close();
			}
		}

		/// <summary>
		/// Writes one line per name with a fixed-width label. Each list is expected to hold only
		/// strings.
		/// </summary>
		private static void DumpPrelimeryResult(ArrayList unreleasedInterfaces, TextWriter writer, 
		                                        ArrayList unreleasedEnumMembers, 
		                                        ArrayList unreleasedClasses, 
		                                        ArrayList unreleasedDelegates)
		{
			foreach (string name in unreleasedInterfaces)
			{
				writer.WriteLine("Interface:   " + name);
			}
			foreach (string name in unreleasedEnumMembers)
			{
				writer.WriteLine("Enum member: " + name);
			}
			foreach (string name in unreleasedClasses)
			{
				writer.WriteLine("Class:       " + name);
			}
			foreach (string name in unreleasedDelegates)
			{
				writer.WriteLine("Delegate:    " + name);
			}
		}

		/// <summary>
		/// Adds the full name of every delegate type that lacks ReleasedDelegateAttribute.
		/// Inherited attributes are not considered, because inherit is false.
		/// </summary>
		private static void CollectUnreleasedDelegates(Hashtable allDelegates, ArrayList unreleasedDelegates)
		{
			foreach (Type type in allDelegates.Keys)
			{
				object[]	attributes = type.GetCustomAttributes(typeof(ReleasedDelegateAttribute), false);
				if (attributes == null || attributes.Length == 0)
				{
					unreleasedDelegates.Add(type.FullName);
				}
			}
		}

		/// <summary>
		/// Same check for classes and structs, using ReleasedClassAttribute declared directly on
		/// the type.
		/// </summary>
		static void CollectUnreleasedClasses(Hashtable allClasses, ArrayList unreleasedClasses)
		{
			foreach (Type type in allClasses.Keys)
			{
				object[]	attributes = type.GetCustomAttributes(typeof(ReleasedClassAttribute), false);
				if (attributes == null || attributes.Length == 0)
				{
					unreleasedClasses.Add(type.FullName);
				}
			}
		}

		/// <summary>
		/// Enum members are recorded as "Namespace.Enum.Member" when their field lacks
		/// ReleasedEnumMemberAttribute.
		/// </summary>
		static void CollectUnreleasedEnumMembers(Hashtable allEnumMembers, ArrayList unreleasedEnumMembers)
		{
			foreach (FieldInfo field in allEnumMembers.Keys)
			{
				object[]	attributesField = field.GetCustomAttributes(typeof(ReleasedEnumMemberAttribute), false);
				if (attributesField == null || attributesField.Length == 0)
				{
					unreleasedEnumMembers.Add(field.DeclaringType.FullName + "." + field.Name);
				}
			}
		}

		/// <summary>
		/// Interfaces count as unreleased when ReleasedInterfaceAttribute is not declared directly
		/// on them.
		/// </summary>
		static void CollectUnreleasedInterfaces(Hashtable allInterfaces, ArrayList unreleasedInterfaces)
		{
			foreach (Type type in allInterfaces.Keys)
			{
				object[]	attributesInterface = type.GetCustomAttributes(typeof(ReleasedInterfaceAttribute), false);
				if (attributesInterface == null || attributesInterface.Length == 0)
				{
					unreleasedInterfaces.Add(type.FullName);
				}
			}
		}

		/// <summary>
		/// Example: DateTime counts as a struct, while int (primitive) and any enum do not.
		/// </summary>
		static bool IsStruct(Type type)
		{
			return type.IsValueType && !type.IsEnum && !type.IsPrimitive;
		}

		/// <summary>
		/// For every profile and every cached type that implements IArchivable, writes its storage
		/// version and the storage versions of the members marked with
		/// DefaultSerializationAttribute, with ERROR lines where something is missing. Returns 0,
		/// or 1 on an exception outside the per-type lookup.
		/// </summary>
		static int DumpSerializationInfo(string stValue)
		{
			TextWriter		textWriter = null;

			try
			{
				textWriter = new StreamWriter(stValue);
				Debug.Assert(textWriter != null);

				ProfileList	profileList = ComponentManager.Singleton.ProfileList;
				Debug.Assert(profileList != null);

				string[]	aProfiles = profileList.GetProfiles();
				Debug.Assert(aProfiles != null);

				foreach (string stProfileName in aProfiles)
				{
					ComponentManager.Singleton.ActiveProfileName = stProfileName;

					textWriter.WriteLine();
					textWriter.WriteLine(@"--------------------------------------------------------------------------------");
					textWriter.WriteLine("Serialization information in profile '{0}'", stProfileName);
					textWriter.WriteLine(@"--------------------------------------------------------------------------------");

					Console.WriteLine();
					Console.WriteLine("Checking profile '{0}'...", stProfileName);

					Guid[]		aGuidsOfTypes = ComponentManager.Singleton.PlugInCache.GetTypes();
					Debug.Assert(aGuidsOfTypes != null);
					Console.WriteLine("   {0} types", aGuidsOfTypes.Length);

					foreach (Guid guidOfType in aGuidsOfTypes)
					{
						Type	typeOfType = null;
						try
						{
							// Any failure to resolve a type, a null result, an interface, an enum
							// or a type not implementing IArchivable skips that GUID without
							// output.
							typeOfType = ComponentManager.Singleton.InstanceFactory.GetPlugInType(guidOfType, null, true);
							if (typeOfType == null)
								continue;

							if (typeOfType.IsInterface || typeOfType.IsEnum)
								continue;
							if (!typeof(IArchivable).IsAssignableFrom(typeOfType))
								continue;
						}
						catch
						{
							continue;
						}

						textWriter.WriteLine();
						textWriter.WriteLine("Type: {0} ({1})", guidOfType, typeOfType.FullName);

						// An IArchivable type that does not also implement IArchivable2 is
						// reported but still dumped.
						if (!typeof(IArchivable2).IsAssignableFrom(typeOfType))
							textWriter.WriteLine("   ERROR: This type does not implement IArchivable2!");

						// Only the first StorageVersionAttribute declared on the type itself is
						// used.
						object[]	aAttributes = typeOfType.GetCustomAttributes(typeof(StorageVersionAttribute), false);
						StorageVersionAttribute	storageVersionAttribute = (aAttributes != null && aAttributes.Length > 0 ? aAttributes[0] as StorageVersionAttribute : null);
						if (storageVersionAttribute != null)
							textWriter.WriteLine("   StorageVersion: {0}", storageVersionAttribute.VersionRangeList);
						else
							textWriter.WriteLine("   ERROR: This type does not have the StorageVersionAttribute!");

						// With these flags, GetMembers returns the type's own members and the
						// public and protected instance members it inherits. Private members of
						// base classes are not listed.
						foreach (MemberInfo mem in typeOfType.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy))
						{
							aAttributes = mem.GetCustomAttributes(typeof(DefaultSerializationAttribute), false);
							DefaultSerializationAttribute	defaultSerializationAttribute = (aAttributes != null && aAttributes.Length > 0 ? aAttributes[0] as DefaultSerializationAttribute : null);
							if (defaultSerializationAttribute != null)
							{
								textWriter.WriteLine("      Element: {0} ({1})", defaultSerializationAttribute.ValueName, mem.Name);

								aAttributes = mem.GetCustomAttributes(typeof(StorageVersionAttribute), false);
								storageVersionAttribute = (aAttributes != null && aAttributes.Length > 0 ? aAttributes[0] as StorageVersionAttribute : null);
								if (storageVersionAttribute != null)
									textWriter.WriteLine("         StorageVersion: {0}", storageVersionAttribute.VersionRangeList);
								else
									textWriter.WriteLine("         ERROR: This member does not have the StorageVersionAttribute!");
							}
						}
					}
				}

				return 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
			finally
			{
				if (textWriter != null)
					textWriter.Close();
			}
		}

		/// <summary>
		/// Runs the ComponentManager3 profile check with a cleanup reporter on the named profile
		/// and saves the profile back under the same name. Any other manager type returns 1 without
		/// a change.
		/// </summary>
		static int CleanupProfile(string stValue)
		{
			if (!(ComponentManager.Singleton is ComponentManager3))
			{
				Console.WriteLine("This operation can only be performed with ComponentManager3");
				return 1;
			}

			try
			{
				Profile	profile = ComponentManager.Singleton.ProfileList.GetProfile(stValue);
				Debug.Assert(profile != null);

				((ComponentManager3)ComponentManager.Singleton).CheckProfile(profile, new CleanupProfileReporter(profile));
				// The save happens only after CheckProfile returns. An exception leaves the stored
				// profile untouched and returns 1.
				ComponentManager.Singleton.ProfileList.SaveProfile(stValue, profile);

			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// For each cached plug-in that the named profile resolves to a version, loads its assembly
		/// and requires two assembly attributes: a DebuggableAttribute with DebuggingModes.None,
		/// and a SuppressIldasmAttribute. Every gap is reported before returning 1, and the result
		/// is 0 when none is missing.
		/// </summary>
		static int CheckRuntimeProtection(string stValue)
		{
			try
			{
				Profile		profile = ComponentManager.Singleton.ProfileList.GetProfile(stValue);
				Debug.Assert(profile != null);

				bool	bProtectionMissing = false;

				foreach (Guid guidPlugIn in ComponentManager.Singleton.PlugInCache.GetPlugInsFast())
				{
					VersionConstraint	versionConstraint = profile.GetVersionConstraint(guidPlugIn);
					if (versionConstraint != null)
					{
						IEnumerable<Version>	aVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(guidPlugIn);
						Version					version = versionConstraint.FindVersionFast(aVersions);
						if (version != null)
						{
							PlugInName					plugInName = new PlugInName(guidPlugIn, version);
							PlugInInformation			plugInInfo = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);
							Debug.Assert(plugInInfo != null);

							// Achtung!!! Der Zugriff auf _stCodeBase funktioniert nur im Rahmen dieses Tests.
							FieldInfo				fieldCodeBase = plugInInfo.GetType().GetField("_stCodeBase", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
							Debug.Assert(fieldCodeBase != null);
							// The path comes from the private field read through reflection above,
							// and the assembly is loaded from that path.
							Assembly				plugInAssembly = Assembly.LoadFrom((string)fieldCodeBase.GetValue(plugInInfo));
							object[]				aAttrs = plugInAssembly.GetCustomAttributes(false);
							bool					bHasCorrectDebuggableAttribute = false;
							bool					bSuppressIldasmAttributeFound = false;
							// Both flags start false. A DebuggableAttribute whose flags differ
							// from None leaves the first flag false.
							foreach (object attr in aAttrs)
							{
								if (attr is DebuggableAttribute && ((DebuggableAttribute)attr).DebuggingFlags == DebuggableAttribute.DebuggingModes.None)
								{
									bHasCorrectDebuggableAttribute = true;
								}
								else if (attr is SuppressIldasmAttribute)
								{
									bSuppressIldasmAttributeFound = true;
								}
							}

							if (!bHasCorrectDebuggableAttribute)
							{
								Console.WriteLine("The plug-in assembly '{0}' does not contain the correct DebuggableAttribute", plugInAssembly.FullName);
								bProtectionMissing = true;
							}

							if (!bSuppressIldasmAttributeFound)
							{
								Console.WriteLine("The plug-in assembly '{0}' does not contain a SuppressIldasmAttribute", plugInAssembly.FullName);
								bProtectionMissing = true;
							}
						}
					}
				}

				return (bProtectionMissing ? 1 : 0);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
		}

		/// <summary>
		/// "default" (exact, case-sensitive) makes the startup culture follow the operating system.
		/// Any other value, for example "de-DE", must be a valid culture name; an invalid one
		/// throws, prints its message and returns 1.
		/// </summary>
		static int SetStartupCulture(string stValue)
		{
			try
			{
				if (stValue == "default")
				{
					ComponentManager.Singleton.SameStartupCultureAsOS = true;
				}
				else
				{
					CultureInfo	culture = new CultureInfo(stValue);
					ComponentManager.Singleton.SameStartupCultureAsOS = false;
					ComponentManager.Singleton.SpecificStartupCulture = culture;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}

			return 0;
		}

		static int AddExtension(string stValue)
		{
			try
			{
				string[]	values = stValue.Split(';');
				string		stProfileName = values[0];
				Guid		guidPlugIn = new Guid(values[1]);
				Version		version = new Version(values[2]);

				Profile		profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
				profile.SetVersionConstraint(guidPlugIn, new ExactVersionConstraint(version));
				profile.SetExtension(guidPlugIn, true);
				ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, profile);
				return 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
		}

		/// <summary>
		/// Expects "profile;guid". It clears the version constraint and the extension mark, then
		/// saves. Parts after the second are ignored.
		/// </summary>
		static int RemoveExtension(string stValue)
		{
			try
			{
				string[]	values = stValue.Split(';');
				string		stProfileName = values[0];
				Guid		guidPlugIn = new Guid(values[1]);

				Profile		profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
				profile.SetVersionConstraint(guidPlugIn, null);
				profile.SetExtension(guidPlugIn, false);
				ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, profile);
				return 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
		}

		/// <summary>
		/// Same input as AddExtension. It pins the exact version without touching the extension
		/// mark.
		/// </summary>
		static int AddPlugIn(string stValue)
		{
			try
			{
				string[]	values = stValue.Split(';');
				string		stProfileName = values[0];
				Guid		guidPlugIn = new Guid(values[1]);
				Version		version = new Version(values[2]);

				Profile		profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
				profile.SetVersionConstraint(guidPlugIn, new ExactVersionConstraint(version));
				ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, profile);
				return 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
		}

		/// <summary>
		/// Clears the plug-in's version constraint in the named profile and saves it. The extension
		/// mark is left as it is.
		/// </summary>
		static int RemovePlugIn(string stValue)
		{
			try
			{
				string[]	values = stValue.Split(';');
				string		stProfileName = values[0];
				Guid		guidPlugIn = new Guid(values[1]);

				Profile		profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
				profile.SetVersionConstraint(guidPlugIn, null);
				ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, profile);
				return 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
		}

		/// <summary>
		/// Without a version, it falls back to the first version the cache lists. It returns the
		/// plug-in title when information is found, or else the GUID in "B" format.
		/// </summary>
		static string GetPlugInDisplayName(Guid plugInGuid, Version version)
		{
			if (version == null)
				version = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid).FirstOrDefault();

			if (version != null)
			{
				PlugInName plugInName = new PlugInName(plugInGuid, version);
				PlugInInformation plugInInformation = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);

				if (plugInInformation != null)
					return plugInInformation.Title;
			}

			return plugInGuid.ToString("B");
		}

		/// <summary>
		/// Lists every profile entry as OK or MISSING together with its constraint. An entry is
		/// MISSING when it has no constraint, no cached versions, or no version that satisfies the
		/// constraint. The exit code is 1 if any entry is missing.
		/// </summary>
		static int CheckProfile(string stValue)
		{
			try
			{
				int			errorCount = 0;
				Profile		profile = ComponentManager.Singleton.ProfileList.GetProfile(stValue);

				foreach (Guid plugInGuid in profile.GetEntries())
				{
					VersionConstraint versionConstraint = profile.GetVersionConstraint(plugInGuid);
					IEnumerable<Version> availableVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
					Version version = (versionConstraint != null && availableVersions != null ? versionConstraint.FindVersionFast(availableVersions) : null);

					string name = GetPlugInDisplayName(plugInGuid, version);

					if (version == null)
					{
						// A null constraint prints as empty brackets. The display name then falls
						// back to the first cached version's title or to the GUID.
						Console.WriteLine("MISSING " + name + " [" + versionConstraint + "]");
						++errorCount;
					}
					else
					{
						Console.WriteLine("OK      " + name + " [" + versionConstraint + "]");
					}
				}

				Console.WriteLine();
				Console.WriteLine(errorCount.ToString() + " error(s) found.");

				return errorCount > 0 ? 1 : 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
		}

		/// <summary>
		/// For every profile entry, prints the chosen version and resolves each declared dependency
		/// against a context built from the profile. Missing plug-ins, failed resolutions and
		/// analysis exceptions each add one error; a plug-in with no dependencies adds a warning.
		/// Only errors set exit code 1.
		/// </summary>
		static int CheckProfile2(string value)
		{
			try
			{
				// Get the profile
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(value);
				// A single context is built from the profile and reused for every dependency, so
				// each resolution runs against the same profile.
				IDependencyResolveContext context = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.CreateDependencyResolveContext(profile);

				int invalidCount = 0, warningsCount = 0;

				foreach(Guid plugInGuid in profile.GetEntries())
				{
				    VersionConstraint versionConstraint = profile.GetVersionConstraint(plugInGuid);
					IEnumerable<Version> availableVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
				    Version version = (versionConstraint != null ? versionConstraint.FindVersionFast(availableVersions) : null);
					string name = GetPlugInDisplayName(plugInGuid, version);

				    // Dump information
				    Console.WriteLine();
				    Console.WriteLine("-------------------------------------------------------------------------------");
				    Console.WriteLine("{0} [{1} => {2}]", name, versionConstraint, version);
				    Console.WriteLine("-------------------------------------------------------------------------------");

				    // An unresolved version counts one error and skips the dependency analysis.
				    if (version == null)
				    {
				        Console.WriteLine("Error: required by profile, but not installed");
				        invalidCount++;
				        continue;
				    }

				    try
				    {
				        bool any = false;
				        foreach(IDependency dependency in PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.GetDependencies(plugInGuid, version))
				        {
				            any = true;
				            Console.WriteLine(dependency.ToString(true));

				            DependencyResolveResult result = dependency.Resolve(context);
				            Console.WriteLine("   " + result.ToString());
				            // Each failed dependency adds its own error, so one plug-in can
				            // contribute several.
				            if (!result.Success)
				                invalidCount++;
				        }

				        if (!any)
				        {
				            Console.WriteLine("Warning: plug-in does not declare any dependencies");
				            warningsCount++;
				        }
				    }
				    catch(Exception ex2)
				    {
				        // An exception while listing or resolving dependencies counts one error
				        // for this plug-in, and the loop continues with the next entry.
				        Console.WriteLine("Error: could not analyze the dependencies");
				        Console.WriteLine("Reason: {0}", ex2.ToString());
				        invalidCount++;
				    }
				}

				// Done
				Console.WriteLine();
				Console.WriteLine("{0} error(s) and {1} warning(s) occurred.", invalidCount, warningsCount);
				return invalidCount > 0 ? 1 : 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
		}

		/// <summary>
		/// Checks that the online help topics named by plug-in attributes exist in the culture's
		/// CHM files, directly, through the elrevia.chm fallback or through the profile's
		/// urlmapping file. stValue serves both as the profile name and as the extension folder
		/// name. It returns 0 after the summary regardless of the topic error count, and 1 only for
		/// a bad urlmapping file or another exception.
		/// </summary>
		static int CheckOLH(string stValue, string stCulture)
		{
			try
			{
				// Check all GUIs for existence.
				HashSet<string> knownUrls = new HashSet<string>();
				// Reads every CHM under RootFolder\Online Help\<culture>. A CHM that cannot be
				// opened is skipped, so its topics count as missing.
				foreach (string chm in Directory.GetFiles(Path.Combine(ComponentManager.Singleton.RootFolder, @"Online Help", stCulture), "*.chm"))
				{
					try
					{
						ITStorageWrapper ijps = new ITStorageWrapper(chm, true);
						foreach(FileObject fo in ijps.foCollection)
						{
							// Known URLs have the form "file.chm::/entry", all lowercase, matching
							// how CheckOLHUrl lowercases its candidates.
							string url = string.Format(@"{0}::/{1}", Path.GetFileName(chm), fo.FileName).ToLowerInvariant();
							knownUrls.Add(url);
						}
					}
					catch (Exception)
					{
						// Ignore this chm.
					}
				}

				// Make urlmappings known.
				Dictionary<string, List<string>> urlmapping = new Dictionary<string, List<string>>();
				string urlmappingFile = Path.Combine(ComponentManager.Singleton.RootFolder, @"Online Help", @"Extensions", stValue, @"urlmapping");
				if (System.IO.File.Exists(urlmappingFile))
				{
					try
					{
						XmlDocument doc = new XmlDocument();
						doc.Load(urlmappingFile);
						// Each UrlMapping element needs From and To children. One From may appear
						// several times and gather several targets. Any malformed entry rejects
						// the whole run with 1.
						foreach (XmlElement xn in doc.DocumentElement.GetElementsByTagName("UrlMapping"))
						{
							string xfrom = xn["From"].InnerText.ToLowerInvariant();
							string xto = xn["To"].InnerText.ToLowerInvariant();

							List<string> tos;
							urlmapping.TryGetValue(xfrom, out tos);
							if (tos == null)
							{
								tos = new List<string>();
								urlmapping[xfrom] = tos;
							}

							tos.Add(xto);
						}
					}
					catch (Exception)
					{
						// There is no good way to recover from missing urlmapping files
						// but we should reject if the information is inconsistent.
						Console.WriteLine("FATAL ERROR: Invalid urlmapping file at {0}", urlmappingFile);
						return 1;
					}
				}

				// Check all plug-ins.
				int nErrorsTotal = 0;
				int nErrorsInPlugins = 0;
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stValue);
				foreach (Guid plugInGuid in profile.GetEntries())
				{
					int nErrorsBefore = nErrorsTotal;
					string pinName = "";

					VersionConstraint versionConstraint = profile.GetVersionConstraint(plugInGuid);
					IEnumerable<Version> availableVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
					Version version = (versionConstraint != null && availableVersions != null ? versionConstraint.FindVersionFast(availableVersions) : null);
					// Plug-ins without a resolvable version, or whose assembly cannot be loaded,
					// are skipped without counting an error.
					Assembly asm = (version != null ? LoadPlugIn(plugInGuid, version, out pinName) : null);

					if (asm != null)
					{
						{
							// Check the assembly attribute.
							Type attrSearchedType = typeof(AssociatedOnlineHelpDefaultTopicAttribute);
							// The assembly-level default topic is checked first, under the header
							// "<name>: default topic".
							object[] attributesOfOwner = asm.GetCustomAttributes(attrSearchedType, false);
							IEnumerable<string> specifiedUrls = attributesOfOwner != null ? attributesOfOwner.Select(dt => ((AssociatedOnlineHelpDefaultTopicAttribute)dt).Url) : null;
							ProcessOLHSubject(knownUrls, urlmapping, specifiedUrls, pinName + @": default topic", ref nErrorsTotal);
						}

						// Check all interfaces and classes.
						try
						{
							// Each type's topic attributes are checked. If GetTypes throws, the
							// remaining types of that plug-in are skipped silently.
							foreach (Type type in asm.GetTypes())
							{
								Type attrSearchedType = typeof(AssociatedOnlineHelpTopicAttribute);
								object[] attributes = type.GetCustomAttributes(attrSearchedType, false);
								IEnumerable<string> specifiedUrls = attributes != null ? attributes.Select(t => ((AssociatedOnlineHelpTopicAttribute)t).Url) : null;
								ProcessOLHSubject(knownUrls, urlmapping, specifiedUrls, pinName + @": " + type.FullName, ref nErrorsTotal);
							}
						}
						catch (Exception)
						{
						}

						// A plug-in counts once in the summary when at least one of its subjects
						// failed, however many errors it had.
						if (nErrorsTotal != nErrorsBefore)
							++nErrorsInPlugins;
					}
				}

				// Done
				Console.WriteLine();
				Console.WriteLine("{0} error(s) in {1} plug-in(s)", nErrorsTotal, nErrorsInPlugins);
				return 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
		}

		/// <summary>
		/// Checks the URLs of one subject in order and stops at the first that resolves. A subject
		/// with no URLs prints nothing. A failure adds one error and lists every candidate tried
		/// for all of its URLs.
		/// </summary>
		static void ProcessOLHSubject(HashSet<string> knownUrls, Dictionary<string, List<string>> urlmapping,
			IEnumerable<string> specifiedUrls, string header, ref int errorCount)
		{
			if (specifiedUrls == null)
				return;

			bool checked_anything = false;
			bool found_anything = false;
			List<Tuple<string, bool>> candidateUrls = new List<Tuple<string, bool>>();
			foreach(string specifiedUrl in specifiedUrls)
			{
				checked_anything = true;
				if (CheckOLHUrl(knownUrls, urlmapping, specifiedUrl, candidateUrls))
				{
					found_anything = true;
					break;
				}
			}

			// Reached when the enumerable was empty, so subjects without help attributes stay
			// silent.
			if (!checked_anything)
				return;

			Console.WriteLine(header);

			if (found_anything)
			{
				Console.WriteLine("   OK");
				return;
			}

			// One error per failing subject, whether it named one URL or several.
			errorCount++;
			Console.WriteLine("   FAILED. Topic could not be found. I checked these candidates:");
			foreach (var tple in candidateUrls)
			{
				Console.WriteLine("      {0} (urlmapping={1})", tple.Item1, tple.Item2);
			}
		}

		/// <summary>
		/// Candidates are the URL itself, its elrevia.chm variant and both forms of each mapped
		/// URL, all lowercased. The flag marks whether a candidate came from the mapping.
		/// </summary>
		static bool CheckOLHUrl(HashSet<string> knownUrls, Dictionary<string, List<string>> urlmapping, string specifiedUrl, List<Tuple<string, bool>> candidateUrls)
		{
            // Example: "A.chm::/x.htm" with a mapping to "b.chm::/y.htm" yields "a.chm::/x.htm"
            // and "elrevia.chm::/x.htm" (false), plus "b.chm::/y.htm" and "elrevia.chm::/y.htm"
            // (true). The lookup key is lowercased to match how the mapping was stored.
            specifiedUrl = specifiedUrl.ToLowerInvariant();
			List<Tuple<string, bool>> currentCandidates = new List<Tuple<string, bool>>();
			currentCandidates.Add(new Tuple<string, bool>(specifiedUrl, false));
			// All URLs can be rerouted to elrevia.chm without any problem. Check for this.
			currentCandidates.Add(new Tuple<string, bool>(GetAlternativeOLHUrl(specifiedUrl), false));

			// Literal url mapping
			List<string> mappedUrls;
			urlmapping.TryGetValue(specifiedUrl, out mappedUrls);
			if (mappedUrls != null)
			{
				currentCandidates.AddRange(mappedUrls.Select(u => new Tuple<string, bool>(u, true)));
				currentCandidates.AddRange(mappedUrls.Select(u => new Tuple<string, bool>(GetAlternativeOLHUrl(u), true)));
			}

			// Tuple equality is by value, so a URL that already points at elrevia.chm does not
			// appear twice.
			IEnumerable<Tuple<string, bool>> candidatesAsDistinctEnumerator = currentCandidates.Distinct();
			bool found = candidatesAsDistinctEnumerator.Any(t => knownUrls.Contains(t.Item1));
			// Candidates are kept only for a failed URL, so the caller's list holds just what was
			// tried in vain.
			if (!found)
				candidateUrls.AddRange(candidatesAsDistinctEnumerator);

			return found;
		}

		/// <summary>
		/// "a.chm::/x/y.htm" becomes "elrevia.chm::/x/y.htm". A URL without "::/" gives null,
		/// which never matches a known URL.
		/// </summary>
		static string GetAlternativeOLHUrl(string url)
		{
			// Only the first "::/" splits the URL. Everything after it is kept as the topic path.
			int pos = url.IndexOf("::/");
			if (pos < 0)
				return null;

			string topic = url.Substring(pos + 3);
			return "elrevia.chm::/" + topic;
		}

		/// <summary>
		/// Loads the assembly of the plug-in's first listed type at the exact version. name starts
		/// as "guid (version)" so the caller still has a label when information is missing. Any
		/// exception returns null.
		/// </summary>
		static Assembly LoadPlugIn(Guid plugInGuid, Version version, out string name)
		{
			name = string.Format("{0} ({1})", plugInGuid.ToString(), version);

			try
			{
				PlugInName plugInName = new PlugInName(plugInGuid, version);
				PlugInInformation plugInInfo = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);
				// Replaces the GUID with the plug-in title once its information is found.
				name = string.Format(@"{0} ({1})", plugInInfo.Title, version);

				IEnumerable<TypeInformation> enuTypeInfos = plugInInfo != null ? plugInInfo.TypeInfosFast : null;
				TypeInformation ti = enuTypeInfos != null ? enuTypeInfos.FirstOrDefault() : null;
				// Only the first TypeInformation is tried. A null type gives a null assembly.
				Type typ = ti != null ? ComponentManager.Singleton.InstanceFactory.GetPlugInType(ti.TypeGuid, new ExactVersionConstraint(version), false) : null;
				return typ != null ? typ.Assembly : null;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Expects "profile;guid;version". Only an exact constraint already present in the profile
		/// is changed. Equal versions and entries without an exact constraint return 0 unchanged.
		/// </summary>
		static int UpdatePlugIn(string stValue, bool bAllowDowngrade)
		{
			try
			{
				string[]	values = stValue.Split(';');
				string		stProfileName = values[0];
				Guid		guidPlugIn = new Guid(values[1]);
				Version		version = new Version(values[2]);

				Profile		profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
				VersionConstraint versionConstraint = profile.GetVersionConstraint(guidPlugIn);

				if ((versionConstraint != null) && (versionConstraint is ExactVersionConstraint))
				{
					Version profileVersion = ((ExactVersionConstraint)versionConstraint).Version;

					if (version == profileVersion)
					{
						// Everything OK
						return 0;
					}
					else if ((version > profileVersion) || bAllowDowngrade)
					{
						// Set new version
						profile.SetVersionConstraint(guidPlugIn, new ExactVersionConstraint(version));
						// Upgrades always save. Example: 1.5 → 2.0 is written at once, while 2.0 →
						// 1.5 is saved only when allowdowngrade was given.
						ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, profile);
					}
					else
					{
						// A downgrade without the switch leaves the profile unchanged and returns
						// 1.
						Console.WriteLine("Downgrade plugin " + guidPlugIn.ToString() + " from version "
							+ profileVersion.ToString() + " to " + version.ToString() + " failed.");
						Console.WriteLine("Use the allowdowngrade parameter if you need an downgrade.");
						return 1;
					}
				}
												
				// Also reached after a successful save.
				return 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
		}
	}
}
