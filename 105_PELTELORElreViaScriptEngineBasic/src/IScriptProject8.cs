/*
 * Adds seven save_archive overloads that extend the base save_archive(path) with an optional
 * comment, additional files and additional archive categories, each overload with its own dispatch
 * id.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.4.0")]
    [DispId((int)ProjectDispatchId.BaseId)]
    public interface IScriptProject8 : IScriptProject7, IMEquatable<IScriptProject>
    {
        /// <summary>
        /// In the params overloads the categories can be listed as separate arguments; passing none
        /// gives an empty array.
        /// </summary>
        [DispId((int) ProjectDispatchId.save_archive_to_b)]
        void save_archive(string path, params IScriptProjectArchiveCategory[] additional_categories);
        [DispId((int) ProjectDispatchId.save_archive_to_d)]
        void save_archive(string path, IEnumerable<string> additional_files, params IScriptProjectArchiveCategory[] additional_categories);
        [DispId((int) ProjectDispatchId.save_archive_to_g)]
        void save_archive(string path, string comment, IEnumerable<string> additional_files, params IScriptProjectArchiveCategory[] additional_categories);
        [DispId((int) ProjectDispatchId.save_archive_to_f)]
        void save_archive(string path, string comment, params IScriptProjectArchiveCategory[] additional_categories);
        [DispId((int) ProjectDispatchId.save_archive_to_c)]
        void save_archive(string path, IEnumerable<IScriptProjectArchiveCategory> additional_categories);
        /// <summary>
        /// From here on, additional_files is a string array instead of a sequence and the
        /// categories are a sequence instead of a params array, so both must be passed explicitly.
        /// </summary>
        [DispId((int) ProjectDispatchId.save_archive_to_h)]
        void save_archive(string path, string[] additional_files, IEnumerable<IScriptProjectArchiveCategory> additional_categories);
        [DispId((int) ProjectDispatchId.save_archive_to_i)]
        void save_archive(string path, string comment, string[] additional_files, IEnumerable<IScriptProjectArchiveCategory> additional_categories);
    }
}
