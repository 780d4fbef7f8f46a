using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ScriptEngine;
using Xunit;

namespace Product.Tests
{
	[Collection("ScriptEngine")]
	public class ScriptDriverOnlineTests
	{
		// A login to a device, as the online layer asks the credentials contexts for it.
		private class DeviceLogin : IProvideDeviceCredentialsArgs
		{
			public CredentialsType SupportedCredentialTypes => CredentialsType.User;

			public UserPasswordCredentials Credentials { get; set; }

			public int DeviceObjectProjectHandle => 1;

			public Guid DeviceObjectGuid => Guid.Empty;
		}

		[Fact]
		public void Online_LendsTheScriptsCredentialsToDeviceLoginsWhileTheScriptRuns()
		{
			var manager = (HostOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
			var login = new DeviceLogin();
			Action probe = () => manager.CredentialsContexts.Any(c => c.QueryForCredentials(manager, login));
			ScriptHost.Run(() =>
			{
				using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					executor.LoadDrivers();
					executor.ProvideObjectForScript("probe", probe);
					executor.ExecuteSource("online.set_default_credentials('operator', 'secret')\nprobe()\ngateways = len(list(online.gateways))\n");
					Assert.Equal(0, executor.ScriptScope.GetVariable<int>("gateways"));
				}
			});
			Assert.Equal("operator", login.Credentials.Username);
			Assert.Equal("secret", login.Credentials.Password);
			Assert.Empty(manager.CredentialsContexts);
		}
	}
}
