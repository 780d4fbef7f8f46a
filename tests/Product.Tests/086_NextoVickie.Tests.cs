/*
 * Registers a Vickie family through a typed initializer, so the family's bus, CPU and tag are
 * known to the family's services. Each test builds a device tree of controller, bus, CPU and
 * modules with AddDevice. It then resolves the family finder and module counter inside a scope
 * bound to one object. The second test builds the same bus and CPU under a controller the family
 * does not list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeObject;
using DependencyInjection;
using DependencyInjection.Services;
using NextoSet;
using NextoVickie;
using NextoVickie.Services;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Product.Tests
{
	public class TestVickieTag086 : INextoVickieTag
	{
		/// <summary>
		/// This name is what the finder's error message lists when the family is not found.
		/// </summary>
		public string Name => "Test Vickie";
	}

	/// <summary>
	/// A Vickie family as a device plug-in declares it: PLC-086 with its CPU-086 below bus device BUS-086.
	/// </summary>
	[TypeGuid("{BD67667E-8D13-4A9E-A6BC-5227EB13D3B9}")]
	public class TestVickieInitializer086 : IVickieSetDefinitionInitializer
	{
		/// <summary>
		/// Declares bus id BUS-086 and one pair with controller PLC-086, CPU CPU-086 and CPU type
		/// 40065.
		/// </summary>
		public void Initialize(IVickieSetDefinitionBuilder builder) =>
			builder.Add("BUS-086", new TestVickieTag086(), new[] { new TargetCpuPair("V-086", "PLC-086", "CPU-086", 40065) });
	}

	public class NextoVickieTests
	{
		private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		/// <summary>
		/// Adds a device object, or the given object, under the parent in the given handle. It then
		/// sets the meta object's properties to a single device property holding the
		/// identification, so lookups by identification find the device. Returns the new object's
		/// guid.
		/// </summary>
		internal static Guid AddDevice(int handle, Guid parent, int type, string id, IObject obj = null)
		{
			IDeviceIdentification ident = NextoSetTests.Ident(type, id);
			Guid guid = ObjectMgr.AddObject(handle, parent, Guid.NewGuid(), obj ?? new HostDeviceObject(ident), id, -1);
			((HostMetaObject)ObjectMgr.GetObjectToRead(handle, guid)).Properties =
				new IObjectProperty[] { LmObject.Of<IDeviceProperty>(new Dictionary<string, object> { ["DeviceIdentification"] = ident }) };
			return guid;
		}

		/// <summary>
		/// Fetches the referenced-scope runner from the global service provider and runs the
		/// callback with the services bound to the given object; the callback's result is returned
		/// as is.
		/// </summary>
		internal static TResult InScope<TResult>(int handle, Guid reference, Func<IServiceRepository, TResult> run) =>
			((IRunReferencedScope)ComponentManager.Singleton.GetSystemInstance<IServiceManager>().ServiceProvider.GetService(typeof(IRunReferencedScope)))
				.Execute(new ObjectRef(handle, reference), run);

		[Fact]
		public void VickieFinder_InAScope_FindsBusCpuAndModulesOfTheFamilysController()
		{
			Guid plc = AddDevice(8601, Guid.Empty, 4096, "PLC-086");
			Guid bus = AddDevice(8601, plc, 40064, "BUS-086");
			Guid cpu = AddDevice(8601, bus, 40065, "CPU-086");
			Guid module = AddDevice(8601, cpu, 40065, "MOD-A");
			// An id differing only in case counts as the same module: CountModules("MOD-A") gives
			// 2.
			Guid sameModule = AddDevice(8601, cpu, 40065, "mod-a");
			// A module of another type is kept only after its identification is registered as
			// special; OTHER is never registered and so never found.
			Guid special = AddDevice(8601, cpu, 300, "SPECIAL");
			AddDevice(8601, cpu, 300, "OTHER");
			var specialModules = (HostNextoSpecialModule)ComponentManager.Singleton.GetSystemInstance<INextoSpecialModule>();
			IDeviceIdentification specialIdent = ObjectMgr.GetMetaObjectStub(8601, special).GetDeviceIdentification();
			specialModules.SpecialModules.Add(specialIdent);
			try
			{
				// The scope is bound to a module, not the CPU, yet the finder still reaches the
				// bus and CPU above it.
				var found = InScope(8601, module, services =>
				{
					var finder = services.GetService<INextoFinder<INextoVickieTag>>();
					var modules = services.GetService<INextoModules<INextoVickieTag>>();
					return (services.GetService<IIsNextoVickieTarget>().Value, finder.BusDeviceRef.ObjectGuid, finder.GetCpuDeviceStub().ObjectGuid,
						Modules: finder.ModulesRefs.Select(r => r.ObjectGuid).ToArray(), Count: modules.CountModules("MOD-A"));
				});
				Assert.Equal((true, bus, cpu), (found.Item1, found.Item2, found.Item3));
				// The CPU comes first; modules of another type count only when special.
				Assert.Equal(new[] { cpu, module, sameModule, special }, found.Modules);
				Assert.Equal(2, found.Count);
			}
			finally
			{
				// The special-module list belongs to the process-wide instance, so the
				// registration is undone even if an assertion fails.
				specialModules.SpecialModules.Remove(specialIdent);
			}
		}

		[Fact]
		public void VickieFinder_OnAnotherController_FindsNothingAndNamesTheFamilies()
		{
			Guid plc = AddDevice(8602, Guid.Empty, 4096, "PLC-OTHER");
			// The bus and CPU carry the family's ids, but the controller's id is not the family's,
			// so nothing matches.
			Guid cpu = AddDevice(8602, AddDevice(8602, plc, 40064, "BUS-086"), 40065, "CPU-086");
			var found = InScope(8602, cpu, services =>
			{
				var finder = services.GetService<INextoFinder<INextoVickieTag>>();
				// CpuDeviceRef throws instead of returning null, and its message names the known
				// families, here "Test Vickie".
				return (services.GetService<IIsNextoVickieTarget>().Value, finder.GetCpuDeviceStub(), services.GetService<INextoModules<INextoVickieTag>>().CountModules("CPU-086"),
					Assert.Throws<InvalidOperationException>(() => finder.CpuDeviceRef).Message);
			});
			Assert.Equal((false, (IMetaObjectStub)null, 0), (found.Item1, found.Item2, found.Item3));
			Assert.Contains("Test Vickie", found.Item4);
		}
	}
}
