using System.Collections.Generic;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Adds overloads that export and import with the folder structure.
    /// </summary>
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.4.4.0")]
    public interface IScriptProject2 : IScriptProject, IMEquatable<IScriptProject>
    {
        /// <summary>
        /// Under a new dispatch id, so export_xml with the folder flag does not clash with the base
        /// export_xml.
        /// </summary>
        [DispId((int) ProjectDispatchId.export_xml2)]

        string export_xml(IExportReporter reporter, IEnumerable<IExtendedObject<IScriptObject>> objects, [DefaultParameterValue(null)] string path, [DefaultParameterValue(false)] bool recursive, bool export_folder_structure);
        /// <summary>
        /// Its own dispatch id, separate from the base import_xml.
        /// </summary>
        [DispId((int) ProjectDispatchId.import_xml2)]

        void import_xml(IImportReporter reporter, string dataOrPath, bool import_folder_structure);

        /// <summary>
        /// Exports the specified objects to files in native elrevia format.
        /// 
        /// </summary>
        /// <param name="objects">The objects to export. </param>
        /// <param name="destination">The target path.</param>
        /// <param name="recursive">Exports the entire object subtree if true. Default is false.</param>
        /// <param name="one_file_per_subtree">Creates an individual file for each subtree if true, otherwise, if false (default), all data is exported to one file.</param>
        /// <param name="profile_name">Defines the options to use for the export.</param>
        /// <param name="reporter">The reporter to use for reporting errors and messages during export.</param>
        [DispId((int) ProjectDispatchId.nativeexport)]
        void export_native(IEnumerable<IExtendedObject<IScriptObject>> objects, string destination, [DefaultParameterValue(false)] bool recursive, [DefaultParameterValue(false)] bool one_file_per_subtree, [DefaultParameterValue(null)] string profile_name, [DefaultParameterValue(null)] INativeExportReporter reporter);

        /// <summary>
        /// Imports a defined set of data files.
        /// </summary>
        /// <param name="filename">A single file to import.</param>
        /// <param name="filter">The filter to define which objects are imported.</param>
        /// <param name="handler">A reporter/callback to control the import process.</param>
        NativeImportResult import_native(string filename, [DefaultParameterValue(null)] NativeImportFilter filter, [DefaultParameterValue(null)] INativeImportHandler handler);
        /// <summary>
        /// Imports a defined set of data files.
        /// </summary>
        /// <param name="filenames">The list of files to import.</param>
        /// <param name="filter">The filter to define which objects are imported.</param>
        /// <param name="handler">A reporter/callback to control the import process.</param>
        [DispId((int) ProjectDispatchId.nativeimport)]
        NativeImportResult import_native(IEnumerable<string> filenames, [DefaultParameterValue(null)] NativeImportFilter filter, [DefaultParameterValue(null)] INativeImportHandler handler);
    }
}
