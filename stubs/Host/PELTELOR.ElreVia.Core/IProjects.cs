// Stands in for the host framework's IProjects.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface IProjects
	{
		IProject PrimaryProject { get; }

		IProject GetProjectByHandle(int nProjectHandle);

		event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched;

		event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;

		IProject[] Projects { get; }

		IProject CreateProject(string stLocation, string stName, params Guid[] attributes);

		IProject OpenProject(string stPath, params Guid[] attributes);

		IProject ImportProject(string stPath, string stTargetPath, Guid converterGuid, params Guid[] attributes);

		IProject GetProjectByPath(string stPath);
	}
}
