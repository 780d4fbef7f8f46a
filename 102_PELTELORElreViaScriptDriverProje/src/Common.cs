/*
 * Shared helpers for the script-driver project code: fixed type identifiers, cached access to the
 * engine's command manager and to the user-management permission checkers, a case-insensitive
 * wildcard match for strings, guards that require a primary project, and a loop that waits until
 * the language model has no pending libraries. Engine, user management and language model objects
 * are all reached through APEnvironment. The command manager, once found, and the checker
 * dictionary are held in static fields. The checker getters all read the same lazily built
 * dictionary and throw InvalidOperationException when their entry is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    static class Common
    {
        internal static readonly Guid UserManagerPermissionGuid = new Guid("D3664791-9974-4c23-BAD5-FE5D95B8EC35");

        /// <summary>
        /// The four checker identifiers are the keys looked up in Checkers; each must equal the
        /// TypeGuid of the matching permission checker factory, or its getter throws.
        /// </summary>
        internal static readonly Guid GUID_USERMGR_CHECKER = new Guid("ED71EBE1-B846-4aeb-8CE1-34BCCF538557");
        internal static readonly Guid GUID_COMMAND_CHECKER = new Guid("91467C76-9991-4d64-A3DB-9CD8036CC1D4");
        internal static readonly Guid GUID_FACTORY_CHECKER = new Guid("F2791227-80A2-4394-B618-4500DFFD23D8");
        internal static readonly Guid GUID_OBJECT_CHECKER = new Guid("C7083CF9-901C-4b35-B9F3-F3F3D148746C");

        internal static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
        internal static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

        internal static readonly Guid GUID_CHECKALLPOOLOBJECTS = new Guid("{b2948d00-e68d-4a5e-a0f2-fa9b53753969}");
        internal static readonly Guid GUID_CLEANALL = new Guid("{024a0dc9-987d-42be-add4-5775c60d128a}");
        internal static readonly Guid GUID_CLEANACTIVEAPPLICATION = new Guid("{83524479-d23b-4e4c-96f4-3e89898e7277}");
        internal static readonly Guid GUID_BUILDACTIVEAPPLICATION = new Guid("{A0DA4287-64ED-459e-81F0-98AB3667A58F}");
        internal static readonly Guid GUID_GENERATECODEFORACTAPP = new Guid("{095EB048-7E69-4a49-8C7C-3B3EFB494BC5}");
        internal static readonly Guid GUID_GENERATEEXTLIBM4 = new Guid("{5EC8443B-9818-42dd-A488-C56CEAA16835}");
        internal static readonly Guid GUID_REBUILDCOMMAND = new Guid("{50dc8f97-9e21-4b15-a504-ea2549ab61e0}");

        internal static readonly Guid GUID_SV_POU = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
        internal static readonly Guid GUID_SV_DEV = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
        internal static readonly Guid GUID_SV_MOD = new Guid("{1B602951-1910-457d-B59E-5453FF202F68}");

        /// <summary>
        /// The engine's project list.
        /// </summary>
        internal static IProjects Projects
        {
            // Read through APEnvironment.Engine on every access, not cached like CommandManager.
            get { return APEnvironment.Engine.Projects; }
        }

        /// <summary>
        /// Casts the engine's command manager to ICommandManager4 and caches it once the cast
        /// succeeds. While the cast fails, each access retries it and throws with the
        /// CommandManager4NotAvailable resource text.
        /// </summary>
        internal static ICommandManager4 CommandManager
        {
            get
            {
                if(s_commandManager == null)
                {
                    s_commandManager = APEnvironment.Engine.CommandManager as ICommandManager4;
                }

                if(s_commandManager == null)
                {
                    throw new InvalidOperationException(Resource1.CommandManager4NotAvailable);
                }

                return s_commandManager;
            }
        }

        /// <summary>
        /// Stays null until the first successful cast in CommandManager, and nothing resets it
        /// afterwards.
        /// </summary>
        static ICommandManager4 s_commandManager = null;

        internal static UserManagement.IPermissionChecker CommandChecker
        {
            get
            {
                UserManagement.IPermissionChecker checker = null;
                // Every checker getter repeats this lookup with its own key; a missing factory for
                // the key raises InvalidOperationException instead of returning null.
                if(!Checkers.Value.TryGetValue(GUID_COMMAND_CHECKER, out checker))
                {
                    throw new InvalidOperationException(Resource1.CheckerNotAvailable);
                }

                return checker;
            }
        }

        internal static UserManagement.IPermissionChecker ObjectChecker
        {
            get
            {
                UserManagement.IPermissionChecker checker = null;
                if(!Checkers.Value.TryGetValue(GUID_OBJECT_CHECKER, out checker))
                {
                    throw new InvalidOperationException(Resource1.CheckerNotAvailable);
                }

                return checker;
            }
        }

        internal static UserManagement.IPermissionChecker UserMgrChecker
        {
            get
            {
                UserManagement.IPermissionChecker checker = null;
                if(!Checkers.Value.TryGetValue(GUID_USERMGR_CHECKER, out checker))
                {
                    throw new InvalidOperationException(Resource1.CheckerNotAvailable);
                }

                return checker;
            }
        }

        internal static UserManagement.IPermissionChecker FactoryChecker
        {
            get
            {
                UserManagement.IPermissionChecker checker = null;
                if(!Checkers.Value.TryGetValue(GUID_FACTORY_CHECKER, out checker))
                {
                    throw new InvalidOperationException(Resource1.CheckerNotAvailable);
                }

                return checker;
            }
        }

        /// <summary>
        /// Built once on first use: each factory from user management is keyed by its
        /// TypeGuidAttribute and adds the checker returned by its Create. If two factories share a
        /// type guid, ToDictionary throws ArgumentException, and Lazy then rethrows it on each
        /// access.
        /// </summary>
        internal static readonly Lazy<Dictionary<Guid, UserManagement.IPermissionChecker>> Checkers = new Lazy<Dictionary<Guid, UserManagement.IPermissionChecker>>(() =>
            APEnvironment.UserManagement.GetAllPermissionCheckerFactories().ToDictionary(
                factory => TypeGuidAttribute.FromObject(factory).Guid,
                factory => factory.Create()));

        internal static bool Like(this string str, string wildcard)
        {
            // Turns the wildcard into an anchored regular expression. Escape makes every character
            // literal, then the escaped * and ? become .* and a single . again, so only those two
            // stay special. For "Prog*.st?" the pattern is ^Prog.*\.st.$, which matches
            // "PROGRAM.stx" but not "Program.st". IgnoreCase ignores letter case, Singleline lets
            // dots match line breaks, and a new Regex is built on every call.
            return new System.Text.RegularExpressions.Regex(
                "^" + System.Text.RegularExpressions.Regex.Escape(wildcard).Replace("\\*", ".*").Replace("\\?", ".") + "$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline).IsMatch(str);
        }

        /// <summary>
        /// Overload for the extended wrapper: checks primary on its BaseObject, so both overloads
        /// apply the same rule and throw the same PrimaryProjectRequired error.
        /// </summary>
        internal static void AssertPrimaryProject(this ScriptEngine.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptProject> project)
        {
            // A non-primary project stops the caller with InvalidOperationException before any
            // work is done.
            if(!project.BaseObject.primary)
            {
                throw new InvalidOperationException(Resource1.PrimaryProjectRequired);
            }
        }

        internal static void AssertPrimaryProject(this ScriptEngine.BasicFunctionality.IScriptProject project)
        {
            if(!project.primary)
            {
                throw new InvalidOperationException(Resource1.PrimaryProjectRequired);
            }
        }

        internal static void EnforceAllProjectsLoaded()
        {
            // The pending count is read again after each pass, so the method returns only when the
            // language model reports an empty load queue; if the count is already zero, nothing
            // runs.
            while (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
            {
                var preCompileUtils = APEnvironment.LanguageModelUtilities.PreCompileUtils as LanguageModelUtilities.IPreCompileUtilities6;
                // Each pass runs as a lengthy engine operation, and its callback is handed to the
                // enforcement call.
                var callback = APEnvironment.Engine.StartLengthyOperation();
                try
                {
                    preCompileUtils.EnforcePresenceOfAllPreCompileContexts(callback);
                }
                finally
                {
                    // Finish runs in finally, so the lengthy operation is closed even when
                    // enforcement throws; the exception then leaves the loop.
                    callback.Finish();
                }
            }
        }
    }
}
