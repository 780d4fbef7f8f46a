// Stands in for the host framework's IEditorPage3.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IEditorPage3 : IEditorPage
	{
		bool CanExecuteStandardCommand(Guid commandGuid);

		void ExecuteStandardCommand(Guid commandGuid);
	}
}
