/*
 * Hook run before compile, given the project handle and the compile event arguments.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace Protocols.ProjectConstraints
{
    public interface IProjectConstraintBeforeCompile
    {
        void VerifyOnBeforeCompile(int projectHandle, CompileEventArgs compileEventArgs);
    }
}
