/*
 * Check that runs before compiling. For projects whose PLC matches this family's target look, the
 * CPU's integrated I/O connector (module type 60005) must use "MainTask" as its bus cycle task.
 * Otherwise an error is reported against the CPU device.
 */
namespace NextoXF.Verifications.IntegratedIoBusCycleTask
{
	using System;
	using System.Linq;
	using PELTELOR.ElreVia.Core.Components;
	using CdsObjectsHelper.Verifications;
	using PELTELOR.ElreVia.Core.Device;
	using CodeObject;
	using PELTELOR.ElreVia.DeviceObject;

	[TypeGuid("{BBDC575C-898A-4A82-A384-3FAD4A4956D4}")]
	public sealed class IntegratedIoBusCycleTaskVerifier : IOnBeforeCompileVerifier
	{
		public const int CpuIOsConnectorModuleType = 60005;

		public void VerifyBeforeCompile(IVerifyContext context)
		{
			// Projects of other families return here without any message.
			if (!NextoXF.AP.NextoXF.Looks.Target.IsDevice(context.Finder.PlcDeviceStub))
				return;
			
			VerifyIntegratedIoBusCycleTask(context);
		}

		private void VerifyIntegratedIoBusCycleTask(IVerifyContext context)
		{
			var cpuDeviceStub = NextoXF.AP.NextoXF.GetCpuDeviceFrom(context.Finder.ReferenceStub);

			var cpuDevice = cpuDeviceStub.To<IDeviceObject>();
			var integratedIoConnector = cpuDevice.Connectors.Cast<IConnector2>().FirstOrDefault(conn => conn.ModuleType == CpuIOsConnectorModuleType);
			// The comparison is exact and case-sensitive under the invariant culture, so
			// "maintask" fails the check.
			if (!integratedIoConnector.DriverInfo.BusCycleTask.Equals("MainTask", StringComparison.InvariantCulture))
			{
				context.Messager.Add(cpuDevice.ToObjectRef(), PELTELOR.ElreVia.Core.Messages.Severity.Error, Strings.BusCycleTaskError);
			}			
		}
	}
}
