/*
 * Compile event data that adds the application's GUID and the group editors to the plain compile
 * arguments.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using CdsObjectsHelper.Editors;

namespace CodeBase.CommonInterfaces
{
    public interface IExtendedCompileEventArgs
    {
        Guid ApplicationGuid { get; }
        CompileEventArgs CompileEventArgs { get; }
        IGroupEditors Editors { get; }
    }
}
