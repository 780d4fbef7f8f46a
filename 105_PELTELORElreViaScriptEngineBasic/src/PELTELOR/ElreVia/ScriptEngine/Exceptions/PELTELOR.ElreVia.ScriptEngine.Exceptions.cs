using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.Exceptions
{
    /// <summary>
    /// An enumeration type of errors related to using the scripting engine.
    /// </summary>
    public enum ScriptingErrorCode
    {
        /// <summary>
        /// Value -1 marks an error whose kind is unknown, set apart from Wrapped at 0, which marks
        /// a wrapped system exception.
        /// </summary>
        [ReleasedEnumMember]
        Undefined = -1,

        /// <summary>An error that wraps a system exception.</summary>
        [ReleasedEnumMember]
        Wrapped = 0,

        /// <summary>Trying to set answers that do not contain a result for a specified prompt</summary>
        [ReleasedEnumMember]
        PromptAnswersNoPromptResult = 1,
        /// <summary>Trying to set a list of choices where at least one item is not a valid choice of the prompt</summary>
        [ReleasedEnumMember]
        PromptAnswersNoSingleSelection = 2,
        /// <summary>Trying to set a list of choices where at least one item is not a valid choice of the prompt</summary>
        [ReleasedEnumMember]
        PromptAnswersNoMultiSelection = 3,
        /// <summary>Trying to set a result of a specific type for a prompt with a different type of result</summary>
        [ReleasedEnumMember]
        PromptAnswersNoCustomValueProvider = 4,
        /// <summary>Possibility to process script prompts is disabled but auto-answering of unspecified prompts is disabled, too.</summary>
        [ReleasedEnumMember]
        MissingPromptHandlingForMultiSelect = 5,
        /// <summary>An archive category that is not installed (extension archive file for this category is not available) should be used.</summary>
        [ReleasedEnumMember]
        UninstalledArchiveCategory = 6,
        /// <summary>The same value as UninstalledArchiveCategory.</summary>
        TargetNotAvailable = UninstalledArchiveCategory
    }
}
