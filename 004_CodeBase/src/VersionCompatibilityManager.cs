using System;

namespace CodeBase
{
    using System;
    using PELTELOR.ElreVia.VersionCompatibilityManager;

    /// <summary>
    ///     Compatibility handler for using VCM inside a command handler.
    /// </summary>
    public static class VersionCompatibilityManager
    {
        /// <summary>
        ///     Sets the VCM mode to no updates. This method must be used for every command handler
        ///     which doesn't want to working with this feature.
        /// </summary>
        public static void SetNoUpdatesMode()
        {
            // Passes the single UpdateNo flag, so any flags set by an earlier mode call are
            // replaced rather than combined.
            SetVersionUpdateFlags(VersionUpdateFlags.UpdateNo);
        }

        /// <summary>
        ///     Sets the VCM mode to regular mode. No specific updates will be executed and the user will
        ///     be asked in a usual way.
        /// </summary>
        [Obsolete("Use SetUpdateAll instead of this method.")]
        public static void SetRegularMode()
        {
            // Always throws, so a call that still compiles against this method fails at run time
            // instead of silently choosing a mode.
            throw new InvalidOperationException("Use SetUpdateAll instead of this method.");
        }

        /// <summary>
        ///     Sets the VCM mode to all updates silently.
        /// </summary>
        public static void SetSilentUpdateAllMode()
        {
            SetVersionUpdateFlags(VersionUpdateFlags.UpdateAll);
        }


        /// <summary>
        ///     Sets the VCM mode to all updates silently.
        /// </summary>
        public static void SetSilentSP15UpdateMode()
        {
            // Sets only the flag that leaves function blocks out of the library manager update;
            // the other update kinds are not requested.
            SetVersionUpdateFlags(VersionUpdateFlags.UpdateAllExceptFunctionBlocks_LibraryManager);
        }

        /// <summary>
        ///     Sets the VCM mode to libraries update silently.
        /// </summary>
        public static void SetSilentUpdateLibrariesMode()
        {
            SetVersionUpdateFlags(VersionUpdateFlags.UpdateLibraryFileInclusion);
        }

        /// <summary>
        ///     Sets the VCM mode to compiler update silently.
        /// </summary>
        public static void SetSilentUpdateCompilerMode()
        {
            SetVersionUpdateFlags(VersionUpdateFlags.UpdateLibraryFunctionBlocksCompiler);
        }

        /// <summary>
        /// Sets the VCM mode to visu update silently.
        /// </summary>
        public static void SetSilentUpdateVisualisationMode()
        {
            SetVersionUpdateFlags(VersionUpdateFlags.UpdateVisualisationReferences);
        }
        
        /// <summary>
        ///     Sets the VCM mode to visu update silently.
        /// </summary>
        public static void SetSilentUpdateVisualisationStylesMode()
        {
            SetVersionUpdateFlags(VersionUpdateFlags.UpdateVisualisationStyleReferences);
        }

        /// <summary>
        /// Requests every listed update kind at once; CheckReferencesSilent is left out here and
        /// would be masked off anyway.
        /// </summary>
        public static void SetUpdateAllMode()
        {
            // Adding a new update kind means extending this list, since the call replaces the
            // whole flag set.
            SetVersionUpdateFlags(
                VersionUpdateFlags.UpdateLibraryFileInclusion
                    | VersionUpdateFlags.UpdateLibraryFunctionBlocksCompiler
                    | VersionUpdateFlags.UpdateVisualisationReferences
                    | VersionUpdateFlags.UpdateLibraryVersionVisualisation
                    | VersionUpdateFlags.UpdateVisualisationTextLists
                    | VersionUpdateFlags.UpdateVisualisationUsedLanguages
                    | VersionUpdateFlags.UpdateVisualisationStyleReferences
                    | VersionUpdateFlags.UpdateCallOfObsoleteConstructors
                    | VersionUpdateFlags.UpdateLibraryVersion
                    | VersionUpdateFlags.UpdatePlcOpenXml2
                    | VersionUpdateFlags.UpdateParameterListAsLibraryVersion
                    | VersionUpdateFlags.UpdateComponentsInApplication
                    | VersionUpdateFlags.UpdateComponentsInLibrary
                    | VersionUpdateFlags.UpdateLibraryFunctionBlocksLibraryManager
                    | VersionUpdateFlags.UpdateNamedParameterInLibraryReferences
            );
        }

        /// <summary>
        /// Hands the project handle straight to the platform check; the mode chosen by the setters
        /// above applies to it.
        /// </summary>
        public static void CheckVersioning(int projectHandle)
        {
            AP.Deps.VersionCompatibilityManager.CheckVersioning(projectHandle);
        }

        private static void SetVersionUpdateFlags(VersionUpdateFlags flags)
        {
            // Clears CheckReferencesSilent from every requested set, so no mode here can turn it
            // on. The cast throws InvalidCastException if the platform service lacks
            // IVersionCompatibilityManager2.
            VersionUpdateFlags correctConvertedFlags = flags & ~VersionUpdateFlags.CheckReferencesSilent;
            ((IVersionCompatibilityManager2)AP.Deps.VersionCompatibilityManager).SetVersionUpdateFlags(correctConvertedFlags);
        }
    }
}
