/*
 * Creates the XF family's memory-consumption, target-update and device-editor components by type
 * guid. It checks that they accept only the family's controllers, of type 4096, and its CPUs, of
 * type 43700. The CPU module type provider is read from the global service provider instead.
 */
using System;
using System.Linq;
using Evsatro.Utilities;
using Key;
using MemoryConsumption;
using NextoSystem.CpuConnectors;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using ProjectUpdate;
using Xunit;

namespace Product.Tests
{
	public class NextoXFTests
	{
		/// <summary>
		/// Creates a component by type guid; the cast yields null when the created component does
		/// not implement T.
		/// </summary>
		private static T Create<T>(string typeGuid) where T : class => ComponentManager.Singleton.CreateInstance<T>(new Guid(typeGuid));

		[Fact]
		public void XfSet_IsFoundThroughTheRepository_AndRecognisesOnlyItsTargetsAndCpus()
		{
			var memory = Create<IMemoryConsumptionConstraints>("{0B778223-933F-4650-B832-F573778B9582}");
			var update = Create<ITargetUpdateConstraints>("{2D02C6FE-CE64-4F6D-A747-74C037BB6343}");
			var editors = Create<IDeviceEditorFactory>("{98F68DD9-D1B0-4251-A421-257CE6B91827}");
			// The id is used as it stands; the variable name is only a label.
			IDeviceIdentification xf300 = NextoSetTests.Ident(4096, "160E F300"), xf325w = NextoSetTests.Ident(4096, "160E F326");

			Assert.True(memory.ShouldEnableMemoryConsumptionFeature(xf325w));
			// A target must be a PLC of one of the five ids.
			Assert.False(memory.ShouldEnableMemoryConsumptionFeature(NextoSetTests.Ident(4096, "160E F999")));
			// The right id with a type other than 4096 is not a target.
			Assert.False(memory.ShouldEnableMemoryConsumptionFeature(NextoSetTests.Ident(43700, "160E F300")));
			// Updating stays inside the family.
			Assert.True(update.IsAcceptedDevice(xf300, xf325w));
			Assert.False(update.IsAcceptedDevice(xf300, NextoSetTests.Ident(4096, "HX3040")));
			// The CPU parameters editor takes the family's CPUs only.
			Assert.Equal(1000, editors.GetMatch(new HostDeviceObject(NextoSetTests.Ident(43700, "160E F315"))));
			Assert.Equal(-1, editors.GetMatch(new HostDeviceObject(xf300)));
			// Its editor leaves the CPU's parameters to the generic parameter editor.
			Assert.False(editors.Create(new HostDeviceObject(NextoSetTests.Ident(43700, "160E F315")), null).HideGenericEditor);
		}

		[Fact]
		public void CpuModuleTypeProvider_FromTheServices_Gives63004ForXfCpusOnly()
		{
			var services = ComponentManager.Singleton.GetSystemInstance<DependencyInjection.IServiceManager>().ServiceProvider;
			var provider = (INextoCpuModuleTypeProvider)services.GetService(typeof(INextoCpuModuleTypeProvider));

			// The same id gives 63004 only with the CPU type 43700 and -1 with the controller
			// type, so the type decides.
			Assert.Equal(63004, provider.GetModuleType(NextoSetTests.Ident(43700, "160E F325")));
			Assert.Equal(-1, provider.GetModuleType(NextoSetTests.Ident(4096, "160E F325")));
		}
	}
}
