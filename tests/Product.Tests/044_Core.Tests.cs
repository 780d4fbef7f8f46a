using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace Product.Tests
{
	[SystemInterface("Product.Tests.TestFeatureSettingsManager")]
	public class TestFeatureSettingsManager : IFeatureSettingsManager
	{
	}

	[TypeGuid("{C599ECA7-9DDD-4BB9-ABE7-233A124934F4}")]
	public class TestMessageServiceWithKeys : IMessageServiceWithKeys
	{
		public void Error(string stMessage, string stMessageKey, params object[] messageArguments) { }

		public void ErrorWithDetails(string stMessage, System.EventHandler detailsHandler, System.EventArgs detailsArgs, string stMessageKey, params object[] messageArguments) { }
	}

	public class CoreSystemInstancesTests
	{
		[Fact]
		public void SystemInstances_FindsTheSystemInstanceAndCachesIt()
		{
			IFeatureSettingsManager mgr = SystemInstances.FeatureSettingsMgr;
			Assert.NotNull(mgr);
			Assert.Same(mgr, SystemInstances.FeatureSettingsMgrOrNull);
			Assert.Same(mgr, ComponentManager.Singleton.GetSystemInstance<IFeatureSettingsManager>());
			Assert.True(SystemInstances.IsFeatureSettingsMgrAvailable);
		}

		[Fact]
		public void SystemInstances_CreatesTheMessageServiceByItsTypeGuidOnce()
		{
			IMessageServiceWithKeys service = SystemInstances.MessageService;
			Assert.NotNull(service);
			Assert.Same(service, SystemInstances.MessageService);
		}
	}
}
