// Stands in for the host framework's project list: it holds the primary project that is set on it (none until a project is opened).

namespace PELTELOR.ElreVia.Core
{
	public class HostProjects : IProjects
	{
		private IProject _primaryProject;

		/// <summary>
		/// Setting another project raises AfterPrimaryProjectSwitched, as opening or closing a project does.
		/// </summary>
		public IProject PrimaryProject
		{
			get { return _primaryProject; }
			set
			{
				IProject oldProject = _primaryProject;
				_primaryProject = value;
				if (oldProject != value)
					AfterPrimaryProjectSwitched?.Invoke(oldProject, value);
			}
		}

		public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched;

		/// <summary>
		/// The stand-in holds one project: the primary one, when its handle matches.
		/// </summary>
		public IProject GetProjectByHandle(int nProjectHandle)
		{
			return _primaryProject != null && _primaryProject.Handle == nProjectHandle ? _primaryProject : null;
		}
	}
}
