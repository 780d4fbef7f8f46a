/*
 * Exposes the archive categories as a list with lookups by Guid and by name, three preset
 * selections, and one named property per built-in category. Both the items and the named
 * properties are IScriptProjectArchiveCategory, which is the type the archive and source download
 * overloads accept.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [PseudoClass("ProjectArchiveCategories")]
    public interface IScriptProjectArchiveCategories : IList<IScriptProjectArchiveCategory>
    {
        /// <summary>
        /// Alongside the inherited integer indexer, a category can be looked up by Guid or by name.
        /// </summary>
        IScriptProjectArchiveCategory this[Guid guid] { get; }
    
        IScriptProjectArchiveCategory this[String name] { get; }

        /// <summary>
        /// default needs the @ prefix because it is a C# keyword; default, none and all return
        /// lists that can be passed wherever a category sequence is expected.
        /// </summary>
        IList<IScriptProjectArchiveCategory> @default { get; }
        
        IList<IScriptProjectArchiveCategory> none { get; }
        
        IList<IScriptProjectArchiveCategory> all { get; }
        
        IScriptProjectArchiveCategory compileinfo { get; }
        
        IScriptProjectArchiveCategory libraries { get; }
        
        IScriptProjectArchiveCategory devices { get; }
        
        IScriptProjectArchiveCategory options { get; }
        
        IScriptProjectArchiveCategory fdt { get; }
        
        IScriptProjectArchiveCategory images { get; }
        
        IScriptProjectArchiveCategory bootproject { get; }
        
        IScriptProjectArchiveCategory libraryprofile { get; }
        
        IScriptProjectArchiveCategory visualstyles { get; }
        
        IScriptProjectArchiveCategory visualprofile { get; }
        
        IScriptProjectArchiveCategory visuextensions { get; }
    }
}
