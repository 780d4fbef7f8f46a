/*
 * Gives the SFC object code its localized texts from the embedded Strings resources. Every text
 * property does the same thing: it asks one shared ResourceManager for the entry named exactly
 * like the property, in the culture held by Culture. The manager is built on first use and then
 * kept, and no text is cached in this class. Callers need no set-up call before reading a text.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// Access to the texts of Strings.resx.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Stays null until ResourceManager is first read; it then holds the one manager that every
        /// text property uses.
        /// </summary>
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            // The manager is created on the first read and reused after that. Its base name must
            // match the manifest name of the embedded Strings resources in this assembly. If the
            // two differ, every lookup fails with a MissingManifestResourceException instead of
            // returning a text.
            get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.SFCObject.Strings", typeof(Strings).Assembly)); }
        }

        /// <summary>
        /// Null unless someone sets it. With null, the ResourceManager looks up texts in the
        /// current UI culture of the calling thread. For a culture that has no translation of an
        /// entry, it falls back through the parent cultures to the neutral resources.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// The lookup runs on every read, so a change to Culture shows up at the next read. Keys
        /// are matched case-sensitively by default, and a key missing from the resources gives null
        /// rather than an exception.
        /// </summary>
        internal static string ClassName_Action { get { return ResourceManager.GetString("ClassName_Action", Culture); } }

        internal static string ClassName_Branch { get { return ResourceManager.GetString("ClassName_Branch", Culture); } }

        internal static string ClassName_Jump { get { return ResourceManager.GetString("ClassName_Jump", Culture); } }

        internal static string ClassName_Macro { get { return ResourceManager.GetString("ClassName_Macro", Culture); } }

        internal static string ClassName_Step { get { return ResourceManager.GetString("ClassName_Step", Culture); } }

        internal static string ClassName_Transition { get { return ResourceManager.GetString("ClassName_Transition", Culture); } }

        internal static string ExportWarning_SFC_UnknownQualifier { get { return ResourceManager.GetString("ExportWarning_SFC_UnknownQualifier", Culture); } }

        internal static string Factory_Name { get { return ResourceManager.GetString("Factory_Name", Culture); } }

        internal static string Flags_Column_Declare { get { return ResourceManager.GetString("Flags_Column_Declare", Culture); } }

        internal static string Flags_Column_Description { get { return ResourceManager.GetString("Flags_Column_Description", Culture); } }

        internal static string Flags_Column_Use { get { return ResourceManager.GetString("Flags_Column_Use", Culture); } }

        internal static string Flags_Column_Variable { get { return ResourceManager.GetString("Flags_Column_Variable", Culture); } }

        /// <summary>
        /// The ImportError_ and ImportWarning_ entries are read the same way as the others, so
        /// whatever message is built from them follows Culture at the moment it is read.
        /// </summary>
        internal static string ImportError_Guid_SFCAttributeMissing { get { return ResourceManager.GetString("ImportError_Guid_SFCAttributeMissing", Culture); } }

        internal static string ImportError_LocalIdNotUnique { get { return ResourceManager.GetString("ImportError_LocalIdNotUnique", Culture); } }

        internal static string ImportError_MacroBodyContentSFCOnly { get { return ResourceManager.GetString("ImportError_MacroBodyContentSFCOnly", Culture); } }

        internal static string ImportError_MacroStepNameMissing { get { return ResourceManager.GetString("ImportError_MacroStepNameMissing", Culture); } }

        internal static string ImportError_SFCCalculateActiveTransOnlyMalformed { get { return ResourceManager.GetString("ImportError_SFCCalculateActiveTransOnlyMalformed", Culture); } }

        internal static string ImportError_SFCDeclareAttributeForFlagMalformed { get { return ResourceManager.GetString("ImportError_SFCDeclareAttributeForFlagMalformed", Culture); } }

        internal static string ImportError_SFCUseAttributeForFlagMalformed { get { return ResourceManager.GetString("ImportError_SFCUseAttributeForFlagMalformed", Culture); } }

        internal static string ImportError_SFCUseDefaultsMalformed { get { return ResourceManager.GetString("ImportError_SFCUseDefaultsMalformed", Culture); } }

        internal static string ImportError_UnknownFBDElement { get { return ResourceManager.GetString("ImportError_UnknownFBDElement", Culture); } }

        internal static string ImportWarning_Pou_SFCSettingsIgnored { get { return ResourceManager.GetString("ImportWarning_Pou_SFCSettingsIgnored", Culture); } }

        internal static string ImportWarning_SFCUnknownFlagIgnored { get { return ResourceManager.GetString("ImportWarning_SFCUnknownFlagIgnored", Culture); } }

        internal static string ImportWarning_SFC_BlockIgnored { get { return ResourceManager.GetString("ImportWarning_SFC_BlockIgnored", Culture); } }

        internal static string ImportWarning_SFC_CoilIgnored { get { return ResourceManager.GetString("ImportWarning_SFC_CoilIgnored", Culture); } }

        internal static string ImportWarning_SFC_ContactIgnored { get { return ResourceManager.GetString("ImportWarning_SFC_ContactIgnored", Culture); } }

        internal static string ImportWarning_SFC_DanglingElement { get { return ResourceManager.GetString("ImportWarning_SFC_DanglingElement", Culture); } }

        internal static string ImportWarning_SFC_InOutVariableIgnored { get { return ResourceManager.GetString("ImportWarning_SFC_InOutVariableIgnored", Culture); } }

        internal static string ImportWarning_SFC_JumpIgnored { get { return ResourceManager.GetString("ImportWarning_SFC_JumpIgnored", Culture); } }

        internal static string ImportWarning_SFC_LabelIgnored { get { return ResourceManager.GetString("ImportWarning_SFC_LabelIgnored", Culture); } }

        internal static string ImportWarning_SFC_LeftPowerRailIgnored { get { return ResourceManager.GetString("ImportWarning_SFC_LeftPowerRailIgnored", Culture); } }

        internal static string ImportWarning_SFC_NoDivergenceForConvergence { get { return ResourceManager.GetString("ImportWarning_SFC_NoDivergenceForConvergence", Culture); } }

        internal static string ImportWarning_SFC_OutVariableIgnored { get { return ResourceManager.GetString("ImportWarning_SFC_OutVariableIgnored", Culture); } }

        internal static string ImportWarning_SFC_ReturnIgnored { get { return ResourceManager.GetString("ImportWarning_SFC_ReturnIgnored", Culture); } }

        internal static string ImportWarning_SFC_RightPowerRailIgnored { get { return ResourceManager.GetString("ImportWarning_SFC_RightPowerRailIgnored", Culture); } }

        internal static string ImportWarning_SFC_UnclosedBranch { get { return ResourceManager.GetString("ImportWarning_SFC_UnclosedBranch", Culture); } }

        internal static string ImportWarning_SFC_VendorElementIgnored { get { return ResourceManager.GetString("ImportWarning_SFC_VendorElementIgnored", Culture); } }

        internal static string InputAssistantCategory_Labels_Name { get { return ResourceManager.GetString("InputAssistantCategory_Labels_Name", Culture); } }

        /// <summary>
        /// LocalObjectsInputAssistantCategory reads this text once, in its constructor, and keeps
        /// it in its own field. A later change of Culture therefore does not rename a category that
        /// already exists, although its Name setter can still replace the text.
        /// </summary>
        internal static string InputAssistantCategory_LocalObjects_Name { get { return ResourceManager.GetString("InputAssistantCategory_LocalObjects_Name", Culture); } }

        internal static string InputAssistantCategory_Qualifiers_Name { get { return ResourceManager.GetString("InputAssistantCategory_Qualifiers_Name", Culture); } }

        internal static string LibResolutionByOEMCustomization { get { return ResourceManager.GetString("LibResolutionByOEMCustomization", Culture); } }

        internal static string LibResolutionBySFC { get { return ResourceManager.GetString("LibResolutionBySFC", Culture); } }

        internal static string OptionEditor_Description { get { return ResourceManager.GetString("OptionEditor_Description", Culture); } }

        internal static string OptionEditor_Name { get { return ResourceManager.GetString("OptionEditor_Name", Culture); } }

        internal static string Position { get { return ResourceManager.GetString("Position", Culture); } }

        internal static string SFCPropertiesControlFactory_Description { get { return ResourceManager.GetString("SFCPropertiesControlFactory_Description", Culture); } }

        internal static string SFCPropertiesControlFactory_Name { get { return ResourceManager.GetString("SFCPropertiesControlFactory_Name", Culture); } }

        /// <summary>
        /// The key passed to GetString is a literal copy of the property name. Renaming the
        /// property without also changing the literal and the resource entry makes this getter
        /// return null.
        /// </summary>
        internal static string Warning_MetaStepsReqiresUniqueTransitionNames { get { return ResourceManager.GetString("Warning_MetaStepsReqiresUniqueTransitionNames", Culture); } }
    }
}
