using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Settings;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Project settings reached through project_settings.
    /// </summary>
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.12.10")]
    public interface IScriptProjectSettings
    {
        /// <summary>
        /// Lists the available downloadable categories.
        /// </summary>
        IEnumerable<IScriptProjectArchiveCategory> available_download_content
        {
            get;
        }

        /// <summary>
        /// Sets the options for the source download.
        /// </summary>
        /// <param name="timing">Timing for the source download.</param>
        /// <param name="content">Content of the source download.</param>
        /// <param name="compact">true if download should be compacted, false otherwise.</param>
        void set_sourcedownload(Int32 timing, IEnumerable<IScriptProjectArchiveCategory> content, Boolean compact, IExtendedObject<IScriptObject> device);
    }
}
