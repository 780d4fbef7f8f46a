// Stands in for the host framework's project list: it holds the projects opened through it (none until a project is opened); opening a project reads its objects back from its file.
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
	public class HostProjects : IProjects5
	{
		private static int s_nextHandle = 1;

		private IProject _primaryProject;

		private readonly List<IProject> _projects = new List<IProject>();

		/// <summary>
		/// Setting another project raises PrimaryProjectSwitched and AfterPrimaryProjectSwitched, as opening or closing a project does.
		/// </summary>
		public IProject PrimaryProject
		{
			get { return _primaryProject; }
			set
			{
				IProject oldProject = _primaryProject;
				_primaryProject = value;
				if (oldProject != value)
				{
					PrimaryProjectSwitched?.Invoke(oldProject, value);
					AfterPrimaryProjectSwitched?.Invoke(oldProject, value);
				}
			}
		}

		public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched;

		public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;

		public IProject[] Projects
		{
			get { return _projects.ToArray(); }
		}

		/// <summary>
		/// Finds the open project with the handle; the primary project is found also when it was set directly.
		/// </summary>
		public IProject GetProjectByHandle(int nProjectHandle)
		{
			if (_primaryProject != null && _primaryProject.Handle == nProjectHandle)
				return _primaryProject;
			return _projects.Find(p => p.Handle == nProjectHandle);
		}

		/// <summary>
		/// The new project's file is "name.project" in the location, or the name itself when it has an extension; it is written when the project is saved.
		/// The project is made with the active profile.
		/// </summary>
		public IProject CreateProject(string stLocation, string stName, params Guid[] attributes)
		{
			HostProject project = Add(Path.Combine(stLocation, Path.HasExtension(stName) ? stName : stName + ".project"), attributes);
			project.Profile = Components.ComponentManager.Singleton.ActiveProfile;
			project.ProfileName = Components.ComponentManager.Singleton.ActiveProfileName;
			return project;
		}

		public IProject OpenProject(string stPath, params Guid[] attributes)
		{
			if (!File.Exists(stPath))
				throw new FileNotFoundException("The project file does not exist.", stPath);
			HostObjectManager objectManager = Components.ComponentManager.Singleton.TryGetSystemInstance<IObjectManager>() as HostObjectManager;
			HostProject project = Add(stPath, attributes, objectManager);
			try
			{
				if (!File.ReadAllText(stPath).TrimStart().StartsWith("<"))
					project.ProfileName = File.ReadAllText(stPath);
				else
				{
					HostXmlArchiveReader reader = new HostXmlArchiveReader();
					reader.Initialize(stPath);
					HostProjectContents contents = (HostProjectContents)reader.Load();
					project.ProfileName = contents.ProfileName;
					contents.AddTo(project.Handle);
					project.ActiveApplication = contents.ActiveApplication;
				}
			}
			finally
			{
				objectManager?.EndLoadProject(project.Handle);
			}
			objectManager?.RaiseProjectLoadFinished(project.Handle);
			return project;
		}

		/// <summary>
		/// The stand-in has no converters of its own: the source file is taken over as it is into the target file.
		/// </summary>
		public IProject ImportProject(string stPath, string stTargetPath, Guid converterGuid, params Guid[] attributes)
		{
			if (!File.Exists(stPath))
				throw new FileNotFoundException("The project file does not exist.", stPath);
			File.Copy(stPath, stTargetPath, true);
			return Add(stTargetPath, attributes);
		}

		/// <summary>
		/// Called when a project closes: it leaves the list, and the primary project slot becomes empty.
		/// </summary>
		public void Remove(IProject project)
		{
			_projects.Remove(project);
			if (_primaryProject == project)
				PrimaryProject = null;
		}

		/// <summary>
		/// A project given the object manager that reads it in counts as loading from before it becomes the primary project. A project always has
		/// a compiler version: the host's current one when none is set yet.
		/// </summary>
		private HostProject Add(string stPath, Guid[] attributes, HostObjectManager loadingIn = null)
		{
			LanguageModel.HostCompilerVersionManager.UseDefaultWhenNoneIsSet();
			HostProject project = new HostProject { Handle = s_nextHandle++, Path = stPath, Owner = this };
			project.Attributes.AddRange(attributes ?? new Guid[0]);
			_projects.Add(project);
			loadingIn?.BeginLoadProject(project.Handle);
			if (project.HasAttribute(ProjectAttributes.Primary))
				PrimaryProject = project;
			return project;
		}

		public IProject GetProjectByPath(string stPath)
		{
			string stFullPath = System.IO.Path.GetFullPath(stPath);
			return _projects.Find(p => string.Equals(System.IO.Path.GetFullPath(p.Path), stFullPath, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Raised by the host when a project to be opened is in use elsewhere; the stand-in knows no other users.
		/// </summary>
		public event EventHandler<QueryProjectConcurrentlyUsedEventArgs> QueryProjectConcurrentlyUsed;
	}
}
