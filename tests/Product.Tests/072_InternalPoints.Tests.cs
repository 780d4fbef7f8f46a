/*
 * Tests the internal points editor from three sides. InternalPointsMatch072 accepts the CPU with
 * id "cpu-072", so the editor factory claims only that CPU. SpeedBinding072 binds device parameter
 * 100 to a "Speed" grid column at position (100, 0). The tests check the factory's match score,
 * the data type verifier's outcome and its severity, an empty origin-variable query, and a full
 * grid round trip: the device value is loaded into a row, a row edit is verified at once, and a
 * save writes it back to the device.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CodeBaseUI.Grid;
using DeviceBinding;
using DeviceBinding.Mappings;
using InternalPoints;
using InternalPoints.Bindings;
using InternalPoints.Bindings.Verifiers;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using Protocols.Verifiers;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// The match another plug-in registers to hand its CPU to the internal points editor.
	/// </summary>
	[TypeGuid("{5f0c7a2e-0b7d-4a4c-9d2e-072a11c0ffee}")]
	public class InternalPointsMatch072 : IInternalPointsDeviceMatch
	{
		/// <summary>
		/// A null identification gives a null Id, which never equals "cpu-072", so it returns false
		/// rather than throwing.
		/// </summary>
		public bool IsMatch(IDeviceIdentification deviceIdentification) => deviceIdentification?.Id == "cpu-072";

		/// <summary>
		/// Uses the first connector of the collection, or null when the collection is empty.
		/// </summary>
		public IConnector FindConnector(IConnectorCollection connectorCollection) => connectorCollection.Cast<IConnector>().FirstOrDefault();
	}

	[DeviceBind("dev-072")]
	[ConnectorBind("Test.Bus")]
	public class SpeedBinding072 : IDeviceBinding
	{
		/// <summary>
		/// Parameter 100 is the parameter of TestDevice017 in the grid test, and position (100, 0)
		/// is the one CanSelectPosition accepts there.
		/// </summary>
		[ParameterBind(100)]
		[PositionId(100, 0)]
		[VisibleInGrid]
		public int Speed { get; set; }

		public IMetaObject MetaObject { get; private set; }

		public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
	}

	public class InternalPointsTests
	{
		[Fact]
		public void EditorFactory_ClaimsOnlyTheCpusThatARegisteredMatchAccepts()
		{
			// The factory is created from its type guid. The CPU with id "cpu-072" passes
			// InternalPointsMatch072.IsMatch and scores 1000; any other id scores -1.
			var factory = (IDeviceEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{871bd8cf-f837-4ff3-ba51-630f017205b5}"));
			// Type 4096 and version "1.0" stay fixed, so only the id decides the match.
			Func<string, IDeviceObject> cpu = id => new HostDeviceObject(new HostDeviceIdentification(4096, id, "1.0"));
			Assert.Equal(1000, factory.GetMatch(cpu("cpu-072")));
			Assert.Equal(-1, factory.GetMatch(cpu("other")));
		}

		[Fact]
		public void DataTypeVerifier_AcceptsTheListedTypesIgnoringCaseAndReportsOthersWithoutDenyingTheSave()
		{
			var binding = new CpuInternalPointsBinding();
			var mapping = new Dictionary<string, object> { ["VariableType"] = "dint" };
			// The setter is reached by reflection. The binding reads the dictionary it was given,
			// so later changes to "VariableType" reach the verifier without setting the property
			// again.
			typeof(CpuInternalPointsBinding).GetProperty(nameof(binding.MappingVariable)).SetValue(binding, LmObject.Of<IMappingVariable>(mapping));
			// One verifier instance is read from VariableName's attribute, so Severity and
			// FullMessage describe its latest call.
			DataTypeVerifierAttribute verifier = typeof(CpuInternalPointsBinding).GetProperty(nameof(binding.VariableName)).GetCustomAttribute<DataTypeVerifierAttribute>();

			// "dint" passes in lower case, so the type check ignores case.
			Assert.True(verifier.Verifier(binding));
			mapping["VariableType"] = "LibDataTypes.DBP";
			Assert.True(verifier.Verifier(binding));
			Assert.Null(verifier.FullMessage);

			// An unlisted type fails with an error, but IsDeniedSave stays false, so the save can
			// still go ahead.
			mapping["VariableType"] = "STRING";
			Assert.False(verifier.Verifier(binding));
			Assert.Equal((Severity.Error, false), (verifier.Severity, verifier.IsDeniedSave));
			Assert.False(string.IsNullOrEmpty(verifier.FullMessage));
		}

		[Fact]
		public void VerifyOriginVariable_ReportsNothingWhileNoApplicationIsActive()
		{
			var verify = (IVerifyOriginVariable)ComponentManager.Singleton.CreateInstance(new Guid("{2643be0a-0e1e-4201-bdaa-fd3b1e71851c}"));
			HostProjects projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			try
			{
				// The primary project is cleared before the test project is set, and the same
				// order is used again when restoring it.
				projects.PrimaryProject = null;
				projects.PrimaryProject = new HostProject { Handle = 7202 };
				// The device carries the registered CPU id, yet the query still returns nothing,
				// because no application is active.
				new TestDevice017("cpu-072").AddTo(7202);
#pragma warning disable CS0618
				Assert.Empty(verify.GetOriginVariables());
#pragma warning restore CS0618
			}
			finally
			{
				projects.PrimaryProject = null;
				projects.PrimaryProject = old;
			}
		}

		[Fact]
		public void DeviceDataGrid_ShowsTheBindingVerifiesEditsAndSavesThemToTheDevice()
		{
			var device = new TestDevice017("dev-072", TestDevice017.Parameter(100, "42", "INT", "0", "100"));
			Guid guid = device.AddTo(7201);
			// Uses the first registered adapter factory and builds its adapter for
			// SpeedBinding072.
			IDeviceAdapter adapter = ((IDeviceAdapterFactory)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(IDeviceAdapterFactory)).First())).Create<SpeedBinding072>();
			using (var grid = new DeviceDataGrid())
			{
				grid.Setup(adapter, 7201, guid, false, true, true);
				grid.Reload();
				// The grid's data source is a BindingSource over a DataView. The device is not a
				// list, so row 0 is its only row.
				DataRow row = ((DataView)((BindingSource)grid.DataSource).List)[0].Row;
				Assert.Equal(42, row["Speed"]);
				// A device that is no list keeps its one row.
				Assert.False(grid.AllowUserToAddRows);

				// An edit reaches the binding at once, and the verifier's message shows in the cell.
				row["Speed"] = 150;
				// The edit is verified as soon as the cell is set, and the column error contains
				// the rejected value 150.
				Assert.Contains("150", row.GetColumnError("Speed"));
				row["Speed"] = 7;
				// An accepted value leaves an empty string as the column error, not null.
				Assert.Equal(string.Empty, row.GetColumnError("Speed"));
				grid.Save();
				// Save writes the row value back as the text of parameter 100.
				Assert.Equal("7", device.Parameters[100].Value);

				// A message at the property's position can be shown in the grid, one elsewhere not.
				Assert.True(grid.CanSelectPosition(PositionHelper.CombinePosition(100, 0), 0));
				// Position (101, 0) belongs to no bound property, so a message there cannot be
				// selected in the grid.
				Assert.False(grid.CanSelectPosition(PositionHelper.CombinePosition(101, 0), 0));
			}
		}
	}
}
