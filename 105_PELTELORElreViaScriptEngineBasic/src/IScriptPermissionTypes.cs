/*
 * Lists permission type Guids by enumerating them as IEnumerable<Guid>, and also exposes four of
 * them as named properties that can be compared with IScriptPermission.type.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    public interface IScriptPermissionTypes : IBaseObject<IScriptPermissionTypes>, IEnumerable<Guid>
    {
        Guid usermanagement { get; }
        
        Guid objectaccess { get; }
        
        Guid objectfactory { get; }
        
        Guid commandexecution { get; }
    }
}
