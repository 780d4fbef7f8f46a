/*
 * Runs caller code against a fresh editor group, then saves and closes every editor in it. Changes
 * are committed only when the code reports success.
 */
using PELTELOR.ElreVia.Core.Components;
using CommunityToolkit.Diagnostics;
using System;

namespace CdsObjectsHelper.Editors
{
    /// <summary>
    /// The editor manager.
    /// </summary>
    [TypeGuid("{4c6822ab-bd5b-4806-bfae-100a3dfbfed7}")]
    public class GroupEditorsManager : IGroupEditorsManager
    {
        /// <inheritdoc/>
        public IGroupEditors CreateGroup()
        {
            return new GroupEditors();
        }

        /// <inheritdoc/>
        public bool RunGroupEditors(Action<IGroupEditors> execute)
        {
            Guard.IsNotNull(execute, nameof(execute));

            // An Action that returns normally counts as success, so its edits are committed.
            return RunGroupEditors(scope =>
            {
                execute(scope);
                return true;
            });
        }

        /// <inheritdoc/>
        public bool RunGroupEditors(Func<IGroupEditors, bool> execute)
        {
            Guard.IsNotNull(execute, nameof(execute));
            var groupEditors = CreateGroup();

            // Stays false if execute throws, so the finally block still saves and closes the
            // editors without commit before the exception propagates.
            var commit = false;
            try
            {
                commit = execute(groupEditors);
            }
            finally
            {
                // The group is not disposed here, but SaveAllEditors leaves it empty.
                groupEditors.SaveAllEditors(commit);
            }

            return commit;
        }

        /// <inheritdoc/>
        public bool RunGroupEditors<TParams>(Action<IGroupEditors, TParams> execute, TParams parameters)
        {
            // Parameters are captured in a closure and passed through unchanged.
            return RunGroupEditors(groupEditors => execute(groupEditors, parameters));
        }
        
        /// <inheritdoc/>
        public bool RunGroupEditors<TParams>(Func<IGroupEditors, TParams, bool> execute, TParams parameters)
        {
            return RunGroupEditors(groupEditors => execute(groupEditors, parameters));
        }
    }
}
