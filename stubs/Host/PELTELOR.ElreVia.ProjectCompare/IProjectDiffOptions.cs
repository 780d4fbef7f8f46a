// Stands in for the host framework's IProjectDiffOptions.
namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface IProjectDiffOptions
	{
		bool IgnoreWhitespace { get; set; }

		bool IgnoreComments { get; set; }

		bool IgnoreProperties { get; set; }

		bool CollapseRenames { get; set; }

		bool CompareHidden { get; set; }

		bool CompareTransient { get; set; }

		bool ShowProjectsAreEqualMessage { get; set; }
	}
}
