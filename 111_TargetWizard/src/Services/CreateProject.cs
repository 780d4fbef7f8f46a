/*
 * Creates a new primary project at a given file path and then applies the wizard's target setup to
 * it. The project is returned only when the target step succeeds. When that step throws
 * UnexpectedValueException, the message is first recorded as an error in the wizard's message
 * storage. The exception is then rethrown.
 */
using System.Xml.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

using CommunityToolkit.Diagnostics;

using TargetWizard.Messages;

using Utility.Xml.Exceptions;

namespace TargetWizard.Services
{
    [TypeGuid("{7FF1AA14-A6E0-4570-B76A-94C08C63623D}")]
    internal class CreateProject : ICreateProject
    {
        private readonly IAddTarget addTarget;
        private readonly IProjects projects;
        private readonly ITargetWizardMessageStorage messageStorage;

        /// <summary>
        /// Parameterless constructor that takes its three dependencies from AP.Deps. The second
        /// constructor accepts them explicitly.
        /// </summary>
        public CreateProject()
            : this(AP.Deps.AddTarget, AP.Deps.Engine.Projects, AP.Deps.TargetWizardMessageStorage)
        {
        }

        public CreateProject(IAddTarget addTarget, IProjects projects, ITargetWizardMessageStorage messageStorage)
        {
            Guard.IsNotNull(addTarget, nameof(addTarget));
            Guard.IsNotNull(projects, nameof(projects));
            Guard.IsNotNull(messageStorage, nameof(messageStorage));

            this.addTarget = addTarget;
            this.projects = projects;
            this.messageStorage = messageStorage;
        }

        public IProject Execute(string projectFilePath, XDocument wizardXmlDoc)
        {
            // Only null is rejected here; an empty path passes the guard.
            Guard.IsNotNull(projectFilePath, nameof(projectFilePath));
            Guard.IsNotNull(wizardXmlDoc, nameof(wizardXmlDoc));

            var directory = System.IO.Path.GetDirectoryName(projectFilePath);
            var name = System.IO.Path.GetFileName(projectFilePath);
            // The path is split so the project is created from its directory and its file name.
            // The new project is marked primary and language-model-providing.
            IProject project = projects.CreateProject(directory, name, ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel);
            try
            {
                addTarget.Execute(project.Handle, wizardXmlDoc);
            }
            catch (UnexpectedValueException ex)
            {
                messageStorage.AddMessage(Severity.Error, ex.Message);
                // The throw without an argument keeps the original stack trace. Other exception
                // types propagate without any stored message.
                throw;
            }

            return project;
        }


    }
}
