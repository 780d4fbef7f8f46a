// Stands in for the host framework's IToggleCommand.

namespace PELTELOR.ElreVia.Core.Commands
{
	public interface IToggleCommand : ICommand
	{
		bool RadioCheck { get; }

		bool Checked { get; }

		string[] CreateBatchArguments();
	}
}
