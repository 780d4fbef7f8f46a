// Stands in for the host framework's Build command ("build"): it builds the active application of the primary project through the language model manager stand-in.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Commands
{
	[TypeGuid("{A0DA4287-64ED-459e-81F0-98AB3667A58F}")]
	public class HostBuildCommand : ICommand
	{
		/// <summary>
		/// The project menu's category.
		/// </summary>
		public Guid Category => new Guid("{933fd0d8-81ea-4955-b480-24146f7ddd40}");

		public string Name => "Build";

		public string Description => "Builds the active application";

		public string ToolTipText => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public bool Enabled => PrimaryProject != null && PrimaryProject.ActiveApplication != Guid.Empty;

		public string[] BatchCommand => new[] { "build" };

		public void ExecuteBatch(params string[] arguments)
		{
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			IProject project = PrimaryProject;
			if (project == null || project.ActiveApplication == Guid.Empty)
				throw new BatchExecutionException(BatchCommand, "There is no active application to build.");
			HostLanguageModelManager languageModels = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			languageModels.Build(project.Handle, project.ActiveApplication);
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
