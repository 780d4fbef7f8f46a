/*
 * Extends a library reference with placeholder resolution: a settable default, the read-only
 * effective result, and a fixed redirection that is read with get_redirection and set with
 * set_redirection.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [ReleasedInterface]
    [IndexedProperties]
    [CompilerOption(IgnoreGlobalUsings = true)]
    public interface IScriptPlaceholderReference : IScriptLibraryReference
    {
        string placeholder_name { get; }
        
        String default_resolution { get; set; }
    
        String effective_resolution { get; }
        
        Boolean is_redirected { get; }
        
        String get_redirection();
        
        /// <summary>
        /// fixed_resolution defaults to an empty string, so set_redirection() can be called without
        /// an argument.
        /// </summary>
        void set_redirection(String fixed_resolution = "");
        
        String resolution_info { get; }
        
        Guid resolver_guid { get; }
    }
}
