// Stands in for the host framework's IStandardCommand.

namespace PELTELOR.ElreVia.Core.Commands
{
	public interface IStandardCommand : ICommand
	{
		string[] CreateBatchArguments();
	}
}
