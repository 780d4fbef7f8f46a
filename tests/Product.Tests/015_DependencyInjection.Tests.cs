/*
 * Checks that the service manager's container resolves a run-referenced scope. Each Execute call
 * must run its delegate in a scope whose IScopedValues returns that call's ObjectRef, tested once
 * through the service provider and once through the typed overload.
 */
using System;
using CodeObject;
using DependencyInjection;
using DependencyInjection.Services;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace Product.Tests
{
	public class DependencyInjectionTests
	{
		[Fact]
		public void ServiceManager_BuildsTheContainerFromTheInitializers_AndEachScopeSeesItsOwnReference()
		{
			IServiceManager serviceManager = ComponentManager.Singleton.GetSystemInstance<IServiceManager>();
			var runReferencedScope = (IRunReferencedScope)serviceManager.ServiceProvider.GetService(typeof(IRunReferencedScope));
			// Both references share handle 15 and differ only by Guid, so each result shows which
			// scope it ran in.
			var first = new ObjectRef(15, Guid.NewGuid());
			var second = new ObjectRef(15, Guid.NewGuid());

			Assert.Equal(first, runReferencedScope.Execute(first, services => services.GetService<IScopedValues>().Reference));
			Assert.Equal(second, runReferencedScope.Execute<IScopedValues, ObjectRef>(second, values => values.Reference));
		}
	}
}
