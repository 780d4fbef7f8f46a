// Stands in for the host framework's IView.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IView
	{
		Control Control { get; }

		bool CanExecuteStandardCommand(Guid commandGuid);

		void ExecuteStandardCommand(Guid commandGuid);
	}
}
