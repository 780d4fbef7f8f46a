/*
 * Adds a named program at a path from an IEC language, optionally with a comment, or from
 * interface and implementation text.
 */
using CdsObjectsHelper.Pous;

namespace TargetWizard.Programs.Services
{
    public interface IAddProgramToProject
    {
        void Execute(string path, string name, IecLanguage iecLanguage);

        void Execute(string path, string name, IecLanguage iecLanguage, string comment);

        void Execute(string path, string name, string interfaceText, string implementText);
    }
}
