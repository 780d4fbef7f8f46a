// Stands in for the host framework's File > Close command ("file close"): it closes the primary project.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Commands
{
	[TypeGuid("{7b7d5056-5cd3-4132-9e49-d64781bf4a7c}")]
	public class HostFileCloseCommand : ICommand
	{
		/// <summary>
		/// The file menu's category.
		/// </summary>
		public Guid Category => new Guid("{933fd0d8-81ea-4955-b480-24146f7ddd40}");

		public string Name => "Close";

		public string Description => "Closes the project";

		public string ToolTipText => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public bool Enabled => PrimaryProject != null;

		public string[] BatchCommand => new[] { "file", "close" };

		public void ExecuteBatch(params string[] arguments)
		{
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			PrimaryProject?.Close();
		}

		public bool IsVisible(bool bContextMenu) => !bContextMenu;

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		private static IProject PrimaryProject => ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject;
	}
}
