// Stands in for the host framework's ProjectTemplate: the stand-in has no template files; a template creates a project of its name through the engine's project list.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
	public class ProjectTemplate
	{
		private ProjectTemplate(string stName)
		{
			Name = stName;
		}

		public string Name { get; }

		public static ProjectTemplate CreateProjectTemplate(string stName)
		{
			if (stName == null)
				throw new ArgumentNullException("stName");
			return new ProjectTemplate(stName);
		}

		public IProject Execute(string stProjectName, string stProjectLocation)
		{
			return ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.CreateProject(stProjectLocation, stProjectName,
				new Guid[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });
		}
	}
}
