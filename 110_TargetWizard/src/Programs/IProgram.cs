/*
 * A program node with a name, an optional flag, allowed IEC languages and nested child programs,
 * forming a tree.
 */
using CdsObjectsHelper.Pous;
using System.Collections.Generic;

namespace TargetWizard.Programs
{
    public interface IProgram
    {
        string Name { get; }

        bool IsOptional { get; }

        IList<IecLanguage> IecLanguages { get; }

        IList<IProgram> ChildrenPrograms { get; }
    }
}
