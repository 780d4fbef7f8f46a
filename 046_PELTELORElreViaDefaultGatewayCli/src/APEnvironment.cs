using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// The host services the gateway client uses. The two environments are optional and give null
	/// when the host offers none.
	/// </summary>
	internal static class APEnvironment
	{
		internal static IGatewayService GatewayService
		{
			get { return ComponentManager.Singleton.GetSystemInstance<IGatewayService>(); }
		}

		internal static IExecutionContextEnvironment EnvironmentForExecutionContext
		{
			get { return ComponentManager.Singleton.TryGetSystemInstance<IExecutionContextEnvironment>(); }
		}

		internal static ICustomizationEnvironment EnvironmentForCustomization
		{
			get { return ComponentManager.Singleton.TryGetSystemInstance<ICustomizationEnvironment>(); }
		}
	}
}
