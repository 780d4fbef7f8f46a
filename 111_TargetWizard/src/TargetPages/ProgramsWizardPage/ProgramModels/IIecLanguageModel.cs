using System;
using System.Diagnostics.CodeAnalysis;

using CdsObjectsHelper.Pous;

namespace TargetWizard.TargetPages.ProgramsWizardPage.ProgramModels
{
    /// <summary>
    /// Defines an IEC2013 programming language which a program can be designed with.
    /// </summary>
    public interface IIecLanguageModel : IEquatable<IIecLanguageModel>
    {
#pragma warning disable CA1716 // Identifiers should not match keywords
        /// <summary>
        ///  Gets the <see cref="IecLanguage"/> of this program.
        /// </summary>
        IecLanguage? Language { get; }
#pragma warning restore CA1716 // Identifiers should not match keywords

        /// <summary>
        /// Gets the name which should be shown to the user.
        /// </summary>
        string DisplayName { get; }
    }
}
