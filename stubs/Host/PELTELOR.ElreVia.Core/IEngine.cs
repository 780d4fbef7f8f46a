// Stands in for the host framework's IEngine.
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
	public interface IEngine
	{
		IFrame Frame { get; set; }

		IOEMCustomization OEMCustomization { get; }

		IProjects Projects { get; }

		IMessageService MessageService { get; }

		IEditorManager EditorManager { get; }

		IResourceManager ResourceManager { get; }

		ICommandManager CommandManager { get; }

		void Shutdown();

		IProgressCallback StartLengthyOperation();
	}
}
