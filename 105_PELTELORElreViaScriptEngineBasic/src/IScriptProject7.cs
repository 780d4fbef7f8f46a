using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Adds export with declarations as plain text.
    /// </summary>
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [DispId((int)ProjectDispatchId.BaseId)]
    public interface IScriptProject7 : IScriptProject6, IMEquatable<IScriptProject>
    {
        /// <summary>
        /// Exports the specified objects in PLCopen XML format.
        /// </summary>
        /// <param name="reporter">The reporter for callbacks.</param>
        /// <param name="objects">The objects to export.</param>
        /// <param name="path">The target path.</param>
        /// <param name="recursive">True if child objects also shall be exported.</param>
        /// <param name="export_folder_structure">True if folder structure of objects shall be exported.</param>
        /// <param name = "declarations_as_plaintext">True if declarations shall be exported as plain text.</param>
        /// <returns>The document of the export.</returns>
        [DispId((int) ProjectDispatchId.export_xml2_as_plaintext)]

        string export_xml(IExportReporter reporter, IEnumerable<IExtendedObject<IScriptObject>> objects, [DefaultParameterValue(null)] string path, [DefaultParameterValue(false)] bool recursive, [DefaultParameterValue(false)] bool export_folder_structure, bool declarations_as_plaintext);
    }
}
