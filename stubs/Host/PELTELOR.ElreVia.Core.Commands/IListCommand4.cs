// Stands in for the host framework's IListCommand4.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Commands
{
	public interface IListCommand4 : ICommand
	{
		string[] Subcommands { get; }

		Icon[] SubcommandIcons { get; }

		int DefaultIndex { get; }

		string[] CreateBatchArguments(int nIndex);

		string[] CreateBatchArguments(int nIndex, bool bInvokedByContextMenu);
	}
}
