// Stands in for the host framework's ICommand.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Commands
{
	public interface ICommand
	{
		Guid Category { get; }

		string Name { get; }

		string Description { get; }

		string ToolTipText { get; }

		Icon SmallIcon { get; }

		Icon LargeIcon { get; }

		bool Enabled { get; }

		string[] BatchCommand { get; }

		void ExecuteBatch(params string[] arguments);

		bool IsVisible(bool bContextMenu);

		void AddedToUI();

		void RemovedFromUI();
	}
}
