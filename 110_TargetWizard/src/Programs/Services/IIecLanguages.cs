/*
 * Three IEC language lists: ST languages, and the languages for start POUs and for cyclic POUs.
 */
using CdsObjectsHelper.Pous;
using System.Collections.Generic;

namespace TargetWizard.Programs.Services
{
    public interface IIecLanguages
    {
        IList<IecLanguage> StLanguages { get; }

        IList<IecLanguage> LanguagesToStartPous { get; }

        IList<IecLanguage> LanguagesToCyclicPous { get; }
    }
}
