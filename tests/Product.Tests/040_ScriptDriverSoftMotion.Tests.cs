/*
 * Runs a script through the engine's drivers to check three things about the SoftMotion profile
 * driver: it reports the host's available versions, it picks the newest by version order, and it
 * writes a chosen version back to the host. The versions are added out of order, and the finally
 * block clears them and the current version for the tests that follow.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.SoftMotion;
using Xunit;

namespace Product.Tests
{
	[Collection("ScriptEngine")]
	public class ScriptDriverSoftMotionTests
	{
		[Fact]
		public void Driver_LetsScriptsChooseTheSoftMotionVersion()
		{
			var profiles = (HostSoftMotionProfileMgr)ComponentManager.Singleton.GetSystemInstance<ISoftMotionProfileMgr>();
			profiles.Versions.AddRange(new[] { new Version(4, 2), new Version(4, 10), new Version(4, 9) });
			try
			{
				ScriptHost.Run(() =>
				{
					using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
					{
						executor.LoadDrivers();
						executor.ExecuteSource(
							"count = len(sm_profiles.available_versions)\n" +
							"sm_profiles.set_newest_version()\n" +
							"newest = str(sm_profiles.current_version)\n" +
							"sm_profiles.current_version = Version(4, 2)\n" +
							"metrics = sm_metrics is not None\n");
						Assert.Equal(3, executor.ScriptScope.GetVariable<int>("count"));
						// Version 4.10 beats 4.9 because versions compare by number, not as text.
						Assert.Equal("4.10", executor.ScriptScope.GetVariable<string>("newest"));
						Assert.True(executor.ScriptScope.GetVariable<bool>("metrics"));
					}
				});
				Assert.Equal(new Version(4, 2), profiles.CurrentVersion);
			}
			finally
			{
				profiles.Versions.Clear();
				profiles.CurrentVersion = null;
			}
		}
	}
}
