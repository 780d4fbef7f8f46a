using System;

using CdsObjectsHelper.LanguageModel.Actions;

using CodeObject;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CdsObjectsHelper.Verifications
{
    /// <summary>
    /// Runs the before- and after-compile actions when an application of the primary project is
    /// compiled, each in a scope that refers to that application.
    /// </summary>
    [TypeGuid("{216F23EB-6237-45F3-ADC8-5047DB5643DF}")]
    [SystemInterface("CdsObjectsHelper.Verifications.RunCompileActions")]
    class RunCompileActions : ISystemInstanceRequiresInitialization
    {
        public void OnAllSystemInstancesAvailable()
        {
            AP.Deps.EventMgr.BeforeCompile += (sender, e) => Run<IBeforeCompileAction>(e, action => action.Execute());
            AP.Deps.EventMgr.AfterCompile += (sender, e) => Run<IAfterCompileAction>(e, action => action.Execute());
        }

        private static void Run<TAction>(CompileEventArgs e, Action<TAction> execute) where TAction : class
        {
            var project = AP.Deps.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                AP.Deps.RunReferencedScope.Execute(new ObjectRef(project.Handle, e.ApplicationGuid), execute);
            }
        }
    }
}
