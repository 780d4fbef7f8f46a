using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DeviceBinding;
using DeviceBinding.Mappings;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;

namespace Product.Tests
{
	// Device descriptions for the devices that a part's bindings name: each device and module gets the connector and the parameters its
	// bindings read (0 or empty by default), a list of one entry behind each list header. The program adds the first device under a
	// controller and the others under it, and the host's device editor frame opens them.
	public static class BindingDevices
	{
		// The parameter's type; a name the test lists as an enumeration gets an enumeration type of 32 values.
		private static string Type(PropertyInfo property, string name, List<string> types, string[] enumerations)
		{
			Type type = property.PropertyType;
			if (!enumerations.Contains(name))
				return "std:" + (type == typeof(bool) ? "BOOL" : type == typeof(string) || !type.IsValueType ? "STRING" : type == typeof(float) ? "REAL" : type == typeof(long) ? "LINT" : "DINT");
			types.Add("<EnumType name='E" + name + "' basetype='std:DINT'>" + string.Concat(Enumerable.Range(0, 32).Select(i => "<Enum identifier='V" + i + "'><Value>" + i + "</Value></Enum>")) + "</EnumType>");
			return "local:E" + name;
		}

		// A list entry's mapping variable is a structure that holds its address.
		private static string EntryType(PropertyInfo property, string name, List<string> types, string[] enumerations)
		{
			if (!typeof(IMappingVariable).IsAssignableFrom(property.PropertyType))
				return Type(property, name, types, enumerations);
			types.Add(Struct("Mapping", new[] { ("Address", "std:STRING") }));
			return "local:Mapping";
		}

		private static string Default(PropertyInfo property) =>
			property.GetCustomAttributes().Any(a => a.GetType().Name.StartsWith("IPAddress")) ? "192.168.0.1" : property.PropertyType == typeof(string) ? "" : "0";

		private static IEnumerable<(PropertyInfo Property, ParameterBindAttribute Bind)> Binds(Type binding) =>
			binding.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.SelectMany(p => p.GetCustomAttributes<ParameterBindAttribute>().Select(b => (p, b)));

		private static string Parameter(long id, string type, string defaults) =>
			"<Parameter ParameterId='" + id + "' type='" + type + "'><Attributes channel='none'/><Default>" + defaults + "</Default><Name>P" + id + "</Name></Parameter>";

		private static string Struct(string name, IEnumerable<(string Name, string Type)> components) =>
			"<StructType name='" + name + "'>" + string.Concat(components.Select(c => "<Component identifier='" + c.Name + "' type='" + c.Type + "'/>")) + "</StructType>";

		private static string Element(string name, object value) => "<Element name='" + name + "'>" + value + "</Element>";

		// The connector and the parameters of the bindings of one device (module id "" for the device itself); the types go to types.
		private static string Connector(Type[] bindings, string moduleId, string role, List<string> types, string[] enumerations, int entries)
		{
			Type[] mine = bindings.Where(b => ModuleId(b) == moduleId).ToArray();
			ConnectorBindAttribute connector = mine.First().GetCustomAttribute<ConnectorBindAttribute>();
			var parameters = new List<string>();
			foreach (var single in mine.Where(b => b.GetCustomAttribute<ParametersListHeaderAttribute>() == null).SelectMany(Binds).Where(b => b.Bind.Id.HasValue).GroupBy(b => b.Bind.Id.Value))
			{
				if (single.Any(b => b.Bind.SubElementName != null))
				{
					types.Add(Struct("S" + single.Key, single.Select(b => (b.Bind.SubElementName, Type(b.Property, b.Bind.SubElementName, types, enumerations))).Distinct().ToList()));
					parameters.Add(Parameter(single.Key, "local:S" + single.Key, string.Concat(single.GroupBy(b => b.Bind.SubElementName).Select(c => Element(c.Key, Default(c.First().Property))))));
				}
				else
					parameters.Add(Parameter(single.Key, single.Count() > 1 ? "std:DWORD" : Type(single.First().Property, "P" + single.Key, types, enumerations), Default(single.First().Property)));
			}
			foreach (Type list in mine.Where(b => b.GetCustomAttribute<ParametersListHeaderAttribute>() != null))
			{
				long header = list.GetCustomAttribute<ParametersListHeaderAttribute>().HeaderId;
				types.Add(Struct("S" + header, Binds(list).Where(b => b.Bind.SubElementName != null).Select(b => (b.Bind.SubElementName, EntryType(b.Property, b.Bind.SubElementName, types, enumerations))).Distinct().ToList()));
				parameters.Add(Parameter(header, "local:Header", Element("Count", entries) + Element("MaxCount", 10) + Element("DefaultParameterId", header + 1) + Element("FirstParameterId", header + 2)));
				parameters.Add(Parameter(header + 1, "local:S" + header, ""));
				parameters.AddRange(Enumerable.Range(2, entries).Select(i => Parameter(header + i, "local:S" + header, "")));
			}
			return "<Connector moduleType='" + (connector.ModuleType ?? 1) + "' interface='" + (connector.InterfaceName ?? "Bus") + "' role='" + role + "' connectorId='1' hostpath='-1'><HostParameterSet>" +
				string.Concat(parameters) + "</HostParameterSet></Connector>";
		}

		private static DeviceBindAttribute Bind(Type binding) => binding.GetCustomAttribute<DeviceBindAttribute>();

		// A binding that a device match finds (it names no device) is given with the device's own.
		private static string ModuleId(Type binding) => Bind(binding)?.ModuleId ?? "";

		// One description for all devices of one id: the device and a module for each module id that the bindings name, each list with its entries.
		public static string Description(int type, Type[] bindings, string[] enumerations, string version = "1.0", int entries = 1)
		{
			var types = new List<string> { Struct("Header", new[] { ("Count", "std:UINT"), ("MaxCount", "std:UINT"), ("DefaultParameterId", "std:UDINT"), ("FirstParameterId", "std:UDINT") }) };
			string identification = "<DeviceIdentification><Type>" + type + "</Type><Id>" + Bind(bindings[0]).DeviceId + "</Id><Version>" + version + "</Version>";
			string devices = string.Concat(bindings.Select(ModuleId).Distinct().Select(moduleId => moduleId == ""
				? "<Device>" + identification + "</DeviceIdentification><DeviceInfo><Name>Device</Name></DeviceInfo>" + Connector(bindings, "", "parent", types, enumerations, entries) + "</Device>"
				: "<ModuleDevice>" + identification + "<ModuleId>" + moduleId + "</ModuleId></DeviceIdentification><DeviceInfo><Name>Module</Name></DeviceInfo>" + Connector(bindings, moduleId, "child", types, enumerations, entries) + "</ModuleDevice>"));
			return "<DeviceDescription><Types namespace='local'>" + string.Concat(types.Distinct()) + "</Types>" + devices + "</DeviceDescription>";
		}

		// The editors that the device editor frame opens for the first device and the others, added under it, by the editor's type and its
		// pages' types ("-" for a device that no editor factory takes).
		public static string[] OpenEditors(string[] enumerations, params (int Type, Type[] Bindings)[] devices) => OpenEditorsOfVersion("1.0", enumerations, devices);

		// The same, with the devices of the given version.
		public static string[] OpenEditorsOfVersion(string version, string[] enumerations, params (int Type, Type[] Bindings)[] devices)
		{
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			string stProject = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", "Editors.project");
			Func<(int Type, Type[] Bindings), string> id = d => "DeviceID(" + d.Type + ", '" + Bind(d.Bindings[0]).DeviceId + "', '" + version + "'), " + (Bind(d.Bindings[0]).IsModule ? "'" + Bind(d.Bindings[0]).ModuleId + "'" : "None");
			File.Delete(stProject);
			IScriptScope scope = null;
			ScriptHost.Run(() =>
			{
				using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					executor.LoadDrivers();
					executor.ProvideObjectForScript("files", devices.GroupBy(d => Bind(d.Bindings[0]).DeviceId).Select(g => ScriptHost.WriteFile(g.Key + ".devdesc.xml", Description(g.First().Type, g.SelectMany(d => d.Bindings).ToArray(), enumerations, version)))
						.Concat(new[] { ScriptHost.WriteFile("Plc.devdesc.xml",
						"<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>1000 0001</Id><Version>1.0</Version></DeviceIdentification><DeviceInfo><Name>Plc</Name></DeviceInfo></Device></DeviceDescription>") }).ToArray());
					executor.ExecuteSource(
						"for f in files: device_repository.import_device(f, device_repository.sources[0])\n" +
						"p = projects.create(r'" + stProject + "', True)\n" +
						"p.add('Plc', DeviceID(4096, '1000 0001', '1.0'))\n" +
						"p.find('Plc')[0].add('Device', " + id(devices[0]) + ")\n" +
						"device = p.find('Device', True)[0]\n" +
						string.Concat(devices.Skip(1).Select((d, i) => "device.add('Module" + i + "', " + id(d) + ")\n")) +
						"handle, guids = p.handle, [device.guid] + [c.guid for c in device.get_children()]\n");
					scope = executor.ScriptScope;
				}
			});
			int handle = scope.GetVariable<int>("handle");
			try
			{
				return scope.GetVariable<IList<object>>("guids").Select(guid =>
				{
					IEditorView view = new PELTELOR.ElreVia.Core.Views.HostFrame().OpenEditorView(objectMgr.GetMetaObjectStub(handle, (Guid)guid), Guid.Empty, null);
					view.Editor.Reload();
					IBaseDeviceEditor editor = ((IDeviceEditorFrame2)view).BaseDeviceEditors.SingleOrDefault();
					return editor == null ? "-" : editor.GetType().Name + ": " + string.Join(", ", editor.Pages.Select(p => p.GetType().Name));
				}).ToArray();
			}
			finally
			{
				foreach (IDeviceDescription description in repository.GetAllDevices().Cast<IDeviceDescription>().ToList())
					repository.RemoveDevice(description.DeviceIdentification, repository.Sources[0], false);
				foreach (IProject project in ((HostProjects)ScriptHost.HostEngine.Projects).Projects.Where(p => p.Handle == handle).ToArray())
					project.Close();
			}
		}
	}
}
