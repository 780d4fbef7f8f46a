using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.DocExport;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Adds a fully sequenced archive overload, doc export and shorter export and import forms.
    /// </summary>
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.5.0")]
    [DispId((int)ProjectDispatchId.BaseId)]
    public interface IScriptProject9 : IScriptProject8, IMEquatable<IScriptProject>
    {
        #region Save archive with comment
        /// <summary>
        /// Both the files and the categories come as sequences.
        /// </summary>
        [DispId((int) ProjectDispatchId.save_archive_to_j)]
        void save_archive(string path, string comment, IEnumerable<string> additional_files, IEnumerable<IScriptProjectArchiveCategory> additional_categories);

        #endregion


        #region Export methods

        /// <summary>
        /// Exports the project in xml format.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="ext_path">The ext_path.</param>
        /// <returns>The exported string in xml format.</returns>
        [DispId((int) ProjectDispatchId.export_doc_new)]
        string export_doc([Optional] string path, [Optional] string ext_path, Formatting formatting = Formatting.Pretty);

        #region export xml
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
        [DispId((int) ProjectDispatchId.export_xml_all_params)]
        string export_xml(IExportReporter reporter, IEnumerable<IExtendedObject<IScriptObject>> objects, string path = null, bool recursive = false, bool export_folder_structure = false, bool declarations_as_plaintext = false);

        /// <summary>
        /// Exports the specified objects in PLCopen XML format.
        /// </summary>
        /// <param name="objects">The objects to export.</param>
        /// <param name="path">The target path.</param>
        /// <param name="recursive">True if child objects also shall be exported.</param>
        /// <param name="export_folder_structure">True if folder structure of objects shall be exported.</param>
        /// <param name = "declarations_as_plaintext">True if declarations shall be exported as plain text.</param>
        /// <returns>The document of the export.</returns>
        [DispId((int) ProjectDispatchId.export_xml)]
        string export_xml(IEnumerable<IExtendedObject<IScriptObject>> objects, string path = null, bool recursive = false, bool export_folder_structure = false, bool declarations_as_plaintext = false);
        #endregion
        #endregion

        #region Import methods

        /// <summary>
        /// Import xml from the given string or path.
        /// </summary>
        /// <param name="conflictResolve">The conflict resolve.</param>
        /// <param name="dataOrPath">The data sting or a path (which starts with 'path://').</param>
        [DispId((int) ProjectDispatchId.import_xml4)]
        void import_xml(ConflictResolve conflictResolve, string dataOrPath, bool import_folder_structure = false);
        /// <summary>
        /// Import xml from the given string or path.
        /// </summary>
        /// <param name="dataOrPath">The data sting or a path (which starts with 'path://').</param>
        [DispId((int) ProjectDispatchId.import_xml3)]
        void import_xml(string dataOrPath, bool import_folder_structure);
        #endregion
    }
}
