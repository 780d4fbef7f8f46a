/*
 * Checks that SystemInstances looks up the feature settings manager and the message service once
 * and then hands back the same object on every later read.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// Registers an empty implementation as a system instance so that the lookup has one to find.
	/// </summary>
	[SystemInterface("Product.Tests.TestFeatureSettingsManager")]
	public class TestFeatureSettingsManager : IFeatureSettingsManager
	{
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
