/*
 * Adds the user_management property, which gives scripts the project's user management object;
 * because it has only a getter, the object cannot be replaced.
 */
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.1.0")]
    [DispId((int)ProjectDispatchId.BaseId)]
    public interface IScriptProject4 : IScriptProject3, IMEquatable<IScriptProject>
    {
        IScriptUserManagement user_management
        {
            [DispId((int)ProjectDispatchId.project_user_management)]
            get;
        }
    }
}
