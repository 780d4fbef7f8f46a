/*
 * Builds a Nexto set service from the XF300 and XF315 pairs plus a redundancy pair that shares the
 * XF300 target id. It then checks which CPUs and features the service reports for a target
 * identification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NextoSet;
using NextoXF;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using Xunit;

namespace Product.Tests
{
	public class NextoSetTests
	{
		/// <summary>
		/// Builds a device identification from a property dictionary; the version is always "1.0",
		/// and the later test classes reuse this helper.
		/// </summary>
		internal static IDeviceIdentification Ident(int type, string id) =>
			LmObject.Of<IDeviceIdentification>(new Dictionary<string, object> { ["Type"] = type, ["Id"] = id, ["Version"] = "1.0" });

		[Fact]
		public void SetService_GivesTheTargetsCpusThatHaveTheAskedFeatures()
		{
			var factory = ComponentManager.Singleton.CreateInstance<INextoSetFactory>(new Guid("{8af0d3a5-cac6-418b-9b53-ba834f1ad462}"));
			// Shares the target id "160E F300" with the XF300 pair, so that target ends up with
			// two CPUs and the union of their features.
			var redundant = new TargetCpuPair("XF300-R", "160E F300", "R-CPU", NextoXFIds.DeviceType, TargetCpuFeatures.SingleCpu | TargetCpuFeatures.RedundancyCpu);
			INextoSetService service = factory.CreateService(new[] { NextoXFIds.XF300, NextoXFIds.XF315, redundant });
			IDeviceIdentification target = Ident(4096, "160E F300");

			IDeviceIdentification first = service.GetFirstSingleCpu(target);
			Assert.Equal((NextoXFIds.DeviceType, "160E F300", "1.0"), (first.Type, first.Id, first.Version));
			// CPUs come back in registration order: the XF300 single CPU first, then the
			// redundancy CPU.
			Assert.Equal(new[] { "160E F300", "R-CPU" }, service.GetAllCpus(target).Select(cpu => cpu.Id));
			Assert.Equal("R-CPU", service.GetAllCpus(target, TargetCpuFeatures.RedundancyCpu).Single().Id);
			// Asking for no features matches no CPU.
			Assert.Empty(service.GetAllCpus(target, TargetCpuFeatures.None));
			// The accumulated features are the bitwise OR over all CPUs of the target.
			Assert.Equal(TargetCpuFeatures.SingleCpu | TargetCpuFeatures.RedundancyCpu, service.GetAccumulatedCpuFeatures(target));

			// Only a controller has processors, and an unknown controller has none.
			Assert.Null(service.GetFirstSingleCpu(Ident(200, "160E F300")));
			Assert.Equal(TargetCpuFeatures.None, service.GetAccumulatedCpuFeatures(Ident(4096, "160E F999")));
		}
	}
}
