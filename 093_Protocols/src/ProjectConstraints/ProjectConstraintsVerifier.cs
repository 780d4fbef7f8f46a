/*
 * Runs pluggable project checks on every compile of the primary project. Once all system instances
 * exist, OnAllSystemInstancesAvailable builds one array of before-compile checks and one of
 * after-compile checks from the plug-in cache, then subscribes a handler to each compile event.
 * Each handler passes its own array to VerifyConstraints, which calls each item according to the
 * interface it implements.
 */
namespace Protocols.ProjectConstraints
{
    using System;
    using System.Collections;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using CodeBase.Extensions;

    /// <summary>
    /// System instance that verifies the project constraints <see cref="IProjectConstraintBeforeCompile" /> and <see cref="IProjectConstraintAfterCompile"/>.
    /// </summary>
    [TypeGuid("{0a792a17-7102-41d0-b033-147fe0098832}")]
    [SystemInterface("Protocols.ProjectConstraints.ProjectConstraintsVerifier")]
    public class ProjectConstraintsVerifier : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Gets the project constraints before compile.
        /// </summary>
        private IProjectConstraintBeforeCompile[] _projectConstraintsBeforeCompile;

        /// <summary>
        /// Gets the project constraints after compile.
        /// </summary>
        private IProjectConstraintAfterCompile[] _projectConstraintsAfterCompile;

        /// <inheritdoc/>
        public void OnAllSystemInstancesAvailable()
        {
            var cache = ComponentManager.Singleton.PlugInCache;
            // Both arrays are filled before the handlers are subscribed, so no compile event can
            // reach a handler while its array is still null.
            this._projectConstraintsBeforeCompile = cache.CreateInstances<IProjectConstraintBeforeCompile>().ToArray();
            this._projectConstraintsAfterCompile = cache.CreateInstances<IProjectConstraintAfterCompile>().ToArray();

            var eventManager = Protocols.AP.Deps.EventMgr;
            eventManager.BeforeCompile += this.OnBeforeCompile;
            eventManager.AfterCompile += this.OnAfterCompile;
        }

        /// <summary>
        /// The parameter is a non-generic IEnumerable so that one method serves both typed arrays;
        /// the type of each item is tested one element at a time.
        /// </summary>
        private static void VerifyConstraints(CompileEventArgs compileEventArgs, IEnumerable projectConstraints)
        {
            IProject project = Protocols.AP.Projects.PrimaryProject;
            // Without a primary project, no constraint runs and nothing is reported.
            if (project == null)
            {
                return;
            }

            foreach (var item in projectConstraints)
            {
                // The before-compile test comes first, so an object implementing both interfaces
                // gets VerifyOnBeforeCompile from either array.
                if (item is IProjectConstraintBeforeCompile projectConstraintBeforeCompile)
                {
                    projectConstraintBeforeCompile.VerifyOnBeforeCompile(project.Handle, compileEventArgs);
                }
                else if (item is IProjectConstraintAfterCompile projectConstraintAfterCompile)
                {
                    projectConstraintAfterCompile.VerifyOnAfterCompile(project.Handle, compileEventArgs);
                }
                else
                {
                    // The exception leaves the compile event handler, and any items after this one
                    // are not checked.
                    throw new ArgumentException(
                        "An item in argument not implement the interfaces 'IProjectConstraintBeforeCompile' or 'IProjectConstraintAfterCompile'",
                        nameof(projectConstraints));
                }
            }
        }

        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            VerifyConstraints(e, this._projectConstraintsBeforeCompile);
        }

        private void OnAfterCompile(object sender, CompileEventArgs e)
        {
            VerifyConstraints(e, this._projectConstraintsAfterCompile);
        }
    }
}
