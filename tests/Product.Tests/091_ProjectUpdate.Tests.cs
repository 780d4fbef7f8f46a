using System;
using DependencyInjection;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using ProjectUpdate;
using ProjectUpdate.Services;
using Xunit;

namespace Product.Tests
{
	public class ProjectUpdateTests
	{
		static object Service(Type type) => ComponentManager.Singleton.GetSystemInstance<IServiceManager>().ServiceProvider.GetService(type);

		[Fact]
		public void UpdateCommand_IsFoundByTypeGuid_AndIsDisabledWithoutAnActiveApplication()
		{
			var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{53C84388-0B4D-4D13-B782-ADAE04118CF9}"));
			Assert.Equal(new[] { "project", "update" }, command.BatchCommand);
			Assert.Equal("Project update", command.Name);
			Assert.False(command.IsVisible(true));
			// Another test's project may have left a controller, whose application the host made the active one.
			var project = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Projects.PrimaryProject;
			Guid active = project?.ActiveApplication ?? Guid.Empty;
			if (project != null)
				project.ActiveApplication = Guid.Empty;
			try
			{
				Assert.False(command.Enabled);
			}
			finally
			{
				if (project != null)
					project.ActiveApplication = active;
			}
		}

		[Fact]
		public void RunTargetUpdate_ResetsTheSharedStateEvenWhenTheArgumentsAreRefused()
		{
			var info = (ITargetUpdateInformationProvider)Service(typeof(ITargetUpdateInformationProvider));
			Assert.Same(info, ComponentManager.Singleton.GetSystemInstance<ITargetUpdateInformationProvider>());
			info.IsExecuting = true;
			info.NewProfileName = "Left over";

			var run = (IRunTargetUpdate)Service(typeof(IRunTargetUpdate));
			Assert.ThrowsAny<ArgumentException>(() => run.Execute(new[] { "1001 0001", "1.0.0.0" }, null));

			Assert.False(info.IsExecuting);
			Assert.Throws<InvalidOperationException>(() => info.NewProfileName);
			Assert.Throws<InvalidOperationException>(() => info.NewPlcDescription);
		}
	}
}
