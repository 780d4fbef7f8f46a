/*
 * Creates one named program in an IEC language, returning a boolean result.
 */
using CdsObjectsHelper.Pous;

namespace TargetWizard.Programs
{
    public interface IProgramsCreator
    {
        bool CreateProgram(string programName, IecLanguage iecLanguage);
    }
}
