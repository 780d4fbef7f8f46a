using System;

namespace CdsObjectsHelper.Editors
{
    /// <summary>
    /// Runs work on a group of editors and saves them when it ends.
    /// </summary>
    public interface IGroupEditorsManager
    {
        IGroupEditors CreateGroup();

        bool RunGroupEditors(Action<IGroupEditors> execute);

        bool RunGroupEditors(Func<IGroupEditors, bool> execute);

        bool RunGroupEditors<TParams>(Action<IGroupEditors, TParams> execute, TParams parameters);

        bool RunGroupEditors<TParams>(Func<IGroupEditors, TParams, bool> execute, TParams parameters);
    }
}
