/*
 * Adds source transfer to the online device: four download_source overloads and one upload_source
 * that takes an archive path.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;


namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.4.0")]
    public interface IScriptOnlineDevice3 : IScriptOnlineDevice2
    {
        /// <summary>
        /// The four overloads cover each pairing of a present or absent compact flag with
        /// additional categories given either as a params array or as a sequence; wherever bCompact
        /// appears, it has no default.
        /// </summary>
        void download_source(Boolean bCompact, params IScriptProjectArchiveCategory[] additional_items);
        void download_source(params IScriptProjectArchiveCategory[] additional_items);
        void download_source(Boolean bCompact, IEnumerable<IScriptProjectArchiveCategory> additional_items);
        void download_source(IEnumerable<IScriptProjectArchiveCategory> additional_items);
        void upload_source(String archive_path);
    }
}
