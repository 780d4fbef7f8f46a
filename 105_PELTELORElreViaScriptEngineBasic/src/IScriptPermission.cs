/*
 * Describes one permission, identified by its type Guid. Scripts can check it with or without a
 * group, and can read, set or pre-check its state for each group.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.UserManagement;
using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties]
    [ReleasedInterface]
    public interface IScriptPermission
    {
        Guid type { get; }
        Boolean check_permission(Boolean silent);
        Boolean check_permission(IScriptGroup group);
        /// <summary>
        /// resolve_effective defaults to true and resolve_inherited to false, so a two-argument
        /// call asks for the effective state without inherited resolution.
        /// </summary>
        PermissionState get_permission_state(IScriptGroup group, Boolean resolve_effective = true, Boolean resolve_inherited = false);
        void set_permission_state(IScriptGroup group, PermissionState state);
        Boolean check_set_permission_state(IScriptGroup group, PermissionState state, Boolean silent = true);
    }
}
