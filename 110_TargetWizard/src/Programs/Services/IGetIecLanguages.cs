/*
 * A query that takes no input and returns a list of IEC languages.
 */
using CdsObjectsHelper.Pous;
using System.Collections.Generic;

namespace TargetWizard.Programs.Services
{
    public interface IGetIecLanguages
    {
        IList<IecLanguage> Execute();
    }
}
