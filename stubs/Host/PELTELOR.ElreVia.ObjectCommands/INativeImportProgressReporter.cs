// Stands in for the host framework's INativeImportProgressReporter.
namespace PELTELOR.ElreVia.ObjectCommands
{
	public interface INativeImportProgressReporter
	{
		void HandleConflict(object sender, StructuredViewPasteConflictEventArgs e);

		void HandleProgress(object sender, StructuredViewPasteNodeEventArgs e);

		void HandleSkip(object sender, StructuredViewPasteSkipEventArgs e);
	}
}
