using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ObjectStorage;
using PELTELOR.ElreVia.SFC.Analyzation;
using PELTELOR.ElreVia.Core.TargetSettings;
using System.Reflection;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// Provide generic resolution for placeholders needed by versioned SFC editor
    /// </summary>
    [TypeGuid("{128B678D-8ABB-468B-B21E-E84F88B3F9E6}")]
    public class SfcSecondLevelResolution : ISecondLevelPlaceholderResolution2, ISecondLevelPlaceholderResolution
    {
        /// <summary>
        /// Second level resolution for names "IecSfc" and "Analyzation"
        /// </summary>
        internal static readonly Dictionary<string, Tuple<string, string, string, string>> s_dictResolutions = new Dictionary<string, Tuple<string, string, string, string>>()
        {
            { "IecSfc", new Tuple<string, string, string, string>("IecSfc", "4.4.0.0", "System", "IecSfc") },
            { "Analyzation", new Tuple<string, string, string, string>("Analyzation", "4.1.0.0", "System", "Analyzation") },
        };

        /// <summary>
        /// Generic Placeholder resolution
        /// </summary>
        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo)
        {
            // Both out values are cleared first so that an unknown placeholder returns null with
            // nothing stale in them.
            stDefaultNamespace = null;
            stResolutionInfo = null;
            Tuple<string, string, string, string> tuple;
            if (s_dictResolutions.TryGetValue(stPlaceholderName, out tuple))
            {
                stDefaultNamespace = tuple.Item4;
                // The resolution info names the version of this assembly, not the library version.
                stResolutionInfo = string.Format(Strings.LibResolutionBySFC, GetType().Assembly.GetName().Version);
                string result = tuple.Item1 + ", " + tuple.Item2 + " (" + tuple.Item3 + ")";

                // In addition OEM customization can define another library and a default compiler version
                // and this has a higher priority as InteriorCall
                if(stPlaceholderName == "IecSfc")
                {
                    // Both customization keys must exist. If only one is set, the built-in library
                    // string is kept.
                    if(APEnvironment.Engine.OEMCustomization.HasValue("SFC", "IecSfcPlaceholderLibrary")
                        && APEnvironment.Engine.OEMCustomization.HasValue("SFC", "IecSfcDefaultLibrary"))
                    {
                        // The customized string replaces the whole result. The namespace still
                        // comes from the dictionary entry.
                        result = APEnvironment.Engine.OEMCustomization.GetStringValue("SFC", "IecSfcDefaultLibrary");
                        stResolutionInfo = string.Format(Strings.LibResolutionByOEMCustomization);
                    }
                }

                return result;
            }

            // A null return tells the caller this resolver does not handle the placeholder.
            return null;
        }

        /// <summary>
        /// Second Level Resolution in old fashion
        /// </summary>
        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
        {
            // The older interface simply drops the resolution info.
            return ResolvePlaceholder(tarset, typeGuidFirstLevelResolver, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace, out _);
        }
    }

    /// <summary>
    /// Utilities to manage version dependency a the named library
    /// </summary>
    public static class IecSfcLibHelper
    {
        /// <summary>
        /// Return title of IecSfc Name
        /// </summary>
        public static string Title
        {
            get
            {
                // These helpers read the same dictionary as the resolver, so a version changed
                // there applies to both. They fall back to empty strings if the key is missing.
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("IecSfc", out var tupleValues))
                    return tupleValues.Item1;

                return string.Empty;
            }
        }

        /// <summary>
        /// Return Version of IecSfc Name
        /// </summary>
        public static string Version
        {
            get
            {
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("IecSfc", out var tupleValues))
                    return tupleValues.Item2;

                return string.Empty;
            }
        }

        /// <summary>
        /// Return Company of IecSfc Name
        /// </summary>
        public static string Company
        {
            get
            {
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("IecSfc", out var tupleValues))
                    return tupleValues.Item3;

                return string.Empty;
            }
        }

        /// <summary>
        /// Return default namespace of IecSfc Name
        /// </summary>
        public static string DefaultNamespace
        {
            get
            {
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("IecSfc", out var tupleValues))
                    return tupleValues.Item4;

                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Utilities to manage version dependency a the named library
    /// </summary>
    public static class AnalyzationLibHelper
    {
        /// <summary>
        /// Return title of Analyzation Name
        /// </summary>
        public static string Title
        {
            get
            {
                // Same pattern as IecSfcLibHelper, keyed by "Analyzation".
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("Analyzation", out var tupleValues))
                    return tupleValues.Item1;

                return string.Empty;
            }
        }

        /// <summary>
        /// Return Version of Analyzation Name
        /// </summary>
        public static string Version
        {
            get
            {
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("Analyzation", out var tupleValues))
                    return tupleValues.Item2;

                return string.Empty;
            }
        }

        /// <summary>
        /// Return Company of Analyzation Name
        /// </summary>
        public static string Company
        {
            get
            {
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("Analyzation", out var tupleValues))
                    return tupleValues.Item3;

                return string.Empty;
            }
        }

        /// <summary>
        /// Return default namespace of Analyzation Name
        /// </summary>
        public static string DefaultNamespace
        {
            get
            {
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("Analyzation", out var tupleValues))
                    return tupleValues.Item4;

                return string.Empty;
            }
        }
    }

}
