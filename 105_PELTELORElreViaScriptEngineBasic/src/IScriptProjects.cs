/*
 * Defines the scripting entry point for projects: create, open and open from an archive, look up
 * by path, the primary project, and the list of all projects. Each call that produces a project
 * returns it wrapped as IExtendedObject<IScriptProject>.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [PseudoClass()]
    [UnwrappedProperties]
    public interface IScriptProjects
    {
        /// <summary>
        /// primary defaults to true for both create and open.
        /// </summary>
        [DispId((int)ProjectsDispatchId.create)]
        IExtendedObject<IScriptProject> create(string path, bool primary = true);
        [DispId((int)ProjectsDispatchId.open)]
        IExtendedObject<IScriptProject> open(string path, string password = null, bool primary = true);

        /// <summary>
        /// When omitted, overwrite defaults to false and password to null.
        /// </summary>
        [DispId((int)ProjectsDispatchId.open_archive)]
        IExtendedObject<IScriptProject> open_archive(string archivefile, string projectpath, [Optional, DefaultParameterValue(false)] bool overwrite, [Optional] string password);

        [DispId((int) ProjectsDispatchId.project_by_path)]
        IExtendedObject<IScriptProject> get_by_path(String path);

        IExtendedObject<IScriptProject> primary
        {
            [DispId((int) ProjectsDispatchId.primary_project)]
            get;
        }

        /// <summary>
        /// all is marked IndexProperty(false), and its getter carries the all_projects dispatch id.
        /// </summary>
        [IndexProperty(false)]
        IList<IExtendedObject<IScriptProject>> all
        {
            [DispId((int) ProjectsDispatchId.all_projects)]
            get;
        }
    }
}
