// Stands in for the host framework's IProjectWizard.
namespace PELTELOR.ElreVia.Core
{
	/// <summary>
	/// Creates a new project from the user's choices; null when the user cancels.
	/// </summary>
	public interface IProjectWizard
	{
		IProject Execute(string stProjectName, string stProjectLocation);
	}
}
