// Stands in for the host framework's FileSaveCommand: the File > Save command ("file save"), which saves the primary project; the file commands ask for its
// permission by its type guid.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Commands
{
	[TypeGuid("{0e1415d3-e28c-46ec-93b1-10a1d470f9df}")]
	public class FileSaveCommand : ICommand
	{
		public static readonly Guid TypeGuid = new Guid("{0e1415d3-e28c-46ec-93b1-10a1d470f9df}");

		/// <summary>
		/// The file menu's category.
		/// </summary>
		public Guid Category => new Guid("{933fd0d8-81ea-4955-b480-24146f7ddd40}");

		public string Name => "Save";

		public string Description => "Saves the project";

		public string ToolTipText => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public bool Enabled => PrimaryProject != null;

		public string[] BatchCommand => new[] { "file", "save" };

		public void ExecuteBatch(params string[] arguments)
		{
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			if (PrimaryProject == null || !PrimaryProject.Save())
				throw new BatchExecutionException(BatchCommand, "The project could not be saved.");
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
