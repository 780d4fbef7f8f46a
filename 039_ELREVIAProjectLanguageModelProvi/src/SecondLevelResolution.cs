/*
 * Resolves two fixed library placeholders to concrete library names once the compiler version is
 * at least 3.5.18.0. For any other name, an older compiler or a null name, ResolvePlaceholder
 * returns null and both outputs stay null. The shorter overload calls the longer one and discards
 * the resolution text.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using System;
using System.Collections.Generic;

namespace ELREVIA.ProjectLanguageModelProvider
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{59A86042-F01D-46A6-8A9B-BBE7D8D3E2EE}")]
    public class EssentialsCompilerDependentSecondLevelResolution : ISecondLevelPlaceholderResolution2
    {
        /// <summary>
        /// Keys are placeholder names compared case-sensitively by the default comparer; each value
        /// supplies the returned display name and the default namespace.
        /// </summary>
        internal static readonly Dictionary<string, LibraryResolutionInfo> Resolutions = new Dictionary<string, LibraryResolutionInfo>
        {
            { 
                "BreakpointLogging", 
                new LibraryResolutionInfo("Breakpoint Logging Functions", new Version(3,5,17,0),"3S - Smart Software Solutions GmbH", "BPLog") 
            },
            { 
                "CDS_MemMan", 
                new LibraryResolutionInfo("ElreVia Memory Manager", new Version(3,5,18,0), "3S - Smart Software Solutions GmbH", "CMM") 
            }
        };

        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo)
        {
            stDefaultNamespace = null;
            stResolutionInfo = null;

            if (stPlaceholderName != null 
                && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 18, 0) == true
                && Resolutions.TryGetValue(stPlaceholderName, out var resolutionInfo))
            {
                stDefaultNamespace = resolutionInfo.DefaultNamespace;
                // The resolution text carries this assembly's version, not the library's.
                stResolutionInfo = string.Format(Strings.LibResolutionByEssentials, GetType().Assembly.GetName().Version);
                return resolutionInfo.ToDisplayName();
            }

            return  null;
        }

        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
        {
            return ResolvePlaceholder(tarset, typeGuidFirstLevelResolver, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace, out var _);
        }
    }

    /// <summary>
    /// Immutable record of a library's name, version, company and default namespace.
    /// </summary>
    internal struct LibraryResolutionInfo
    {
        internal readonly string LibName;
        internal readonly Version Version;
        internal readonly string Company;
        internal readonly string DefaultNamespace;

        internal LibraryResolutionInfo(string libName, Version version, string company, string defaultNamespace)
        {
            LibName = libName;
            Version = version;
            Company = company;
            DefaultNamespace = defaultNamespace;
        }

        internal string ToDisplayName()
        {
            return string.Format("{0}, {1} ({2})", LibName, Version, Company);
        }
    }
}
