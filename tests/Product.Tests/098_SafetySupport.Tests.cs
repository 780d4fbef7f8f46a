using PELTELOR.ElreVia.Core.Components;
using SafetySupport;
using Xunit;

namespace Product.Tests
{
	public class SafetySupportTests
	{
		[Fact]
		public void ObjectsImported_IsTheSystemInstanceTheHostCreated()
		{
			// The host creates its system instances at start; the accessor hands on that instance (none while no part implements the manager).
			IObjectsImportedManager created = ComponentManager.Singleton.TryGetSystemInstance<IObjectsImportedManager>();
#pragma warning disable CS0618
			Assert.Same(created, Plugin.AP.ObjectsImported);
#pragma warning restore CS0618
		}
	}
}
