/*
 * Hook run after compile, given the project handle and the compile event arguments.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace Protocols.ProjectConstraints
{
    public interface IProjectConstraintAfterCompile
    {
        void VerifyOnAfterCompile(int projectHandle, CompileEventArgs compileEventArgs);
    }
}
