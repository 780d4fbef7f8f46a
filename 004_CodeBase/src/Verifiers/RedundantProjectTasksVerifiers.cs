using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using CdsObjectsHelper.Verifications;
using CodeObject;
using PELTELOR.ElreVia.TaskConfig;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// Verifies the presence of tasks not configured by the Redundant AddOns in the Redundant tasks.
    /// </summary>
    /// <remarks>
    /// Allowed tasks or allowed task prefixes must be provided in the concrete class to be considered a valid redundant task.
    /// </remarks>
    public abstract class RedundantProjectTasksVerifiers : IOnBeforeCompileVerifier
    {
        /// <summary>
        /// Gets the allowed task list.
        /// </summary>
        public abstract List<string> AllowedTasks { get; }

        /// <summary>
        /// Gets the allowed task prefix list.
        /// </summary>
        public abstract List<string> AllowedTaskPrefixes { get; }

        /// <inheritdoc/>
        public abstract bool ShouldRunVerification(IVerifyContext context);

        /// <inheritdoc/>
        public void VerifyBeforeCompile(IVerifyContext context)
        {
            if (ShouldRunVerification(context))
            {
                var redundantTasks = context.Finder.GetTaskConfig();
                Verify(redundantTasks, context);
            }
        }

        /// <summary>
        /// Verifies a task child object.
        /// </summary>
        /// <param name="taskConfig">Reference the task configuration object.</param>
        /// <param name="context">Verifications context.</param>
        private void Verify(IMetaObjectStub taskConfig, IVerifyContext context)
        {
            // Only direct task children of the task configuration are checked.
            var children = taskConfig.GetChildren<ITaskObject>();

            foreach (var task in children)
            {
                // A task passes if its name is in the exact-name list or starts with an allowed
                // prefix. Both comparisons are case-sensitive.
                var allowedTask = AllowedTasks.Contains(task.Name);
                var allowedTaskPrefix = AllowedTaskPrefixes.Any(prefix => task.Name.StartsWith(prefix, StringComparison.InvariantCulture));

                if (!allowedTask && !allowedTaskPrefix)
                {
                    // Each disallowed task adds its own error, tied to that task object.
                    context.Messager.Add(task.ToObjectRef(), Severity.Error, Strings.RedundantProjectTasksVerifiers_Error, task.Name);
                }
            }
        }
    }
}
