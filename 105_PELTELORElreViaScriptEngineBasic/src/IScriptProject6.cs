/*
 * Adds create_folder in two overloads, one taking a structured view Guid and one taking only the
 * folder name, each with its own dispatch id.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [IndexedProperties()]
    [ReleasedInterface()]
    [DispId((int)ProjectDispatchId.BaseId)]
    public interface IScriptProject6 : IScriptProject5, IMEquatable<IScriptProject>
    {
        [DispId((int) ProjectDispatchId.create_folder)]
        void create_folder(string foldername, Guid structured_view);
        [DispId((int) ProjectDispatchId.create_folder_nostructuredview)]
        void create_folder(string foldername);
    }
}
