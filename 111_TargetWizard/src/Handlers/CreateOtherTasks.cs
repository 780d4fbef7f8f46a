/*
 * Offers each resolved program, in order, to the task creators and stops the whole run at the
 * first program for which any creator reports creating a task.
 */
using CommunityToolkit.Diagnostics;

using CdsObjectsHelper.Pous;

using System.Collections.Generic;

namespace TargetWizard.Handlers
{
    internal class CreateOtherTasks : ITargetWizardHandler
    {
        private readonly Programs.IResolvedPrograms resolvedPrograms;
        private readonly IReadOnlyList<Tasks.ITasksCreator> tasksCreators;

        public CreateOtherTasks(Programs.IResolvedPrograms resolvedPrograms, IReadOnlyList<Tasks.ITasksCreator> tasksCreators)
        {
            Guard.IsNotNull(resolvedPrograms, nameof(resolvedPrograms));
            Guard.IsNotNull(tasksCreators, nameof(tasksCreators));

            this.resolvedPrograms = resolvedPrograms;
            this.tasksCreators = tasksCreators;
        }

        public void Execute()
        {
            foreach (var program in resolvedPrograms.Programs)
            {
                // Returning here ends the loop, so programs after the first one that gets a task
                // are never offered.
                if (CreateTask(program.Name))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Creators are asked in list order, and the first that returns true ends the search. An
        /// empty creator list means no task is made for any program.
        /// </summary>
        private bool CreateTask(string programName)
        {
            foreach (var tasksCreator in tasksCreators)
            {
                if (tasksCreator.CreateTask(programName))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
