// Stands in for the host framework's "export I/O mappings as CSV" command: its batch arguments are the project handle, the device's
// object guid and the file; each channel of the device's connectors (and each sub-element of a channel) is one line with its
// variable, whether the variable is created, the channel's name, its IEC address, its type and its description.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	[TypeGuid("{E898828E-47A5-4e5c-BC0F-4008FF1999EB}")]
	public class HostExportIoMappingsCommand : ICommand
	{
		public Guid Category => new Guid("{61ACA6D6-F298-47be-972E-99601E7E9410}");

		public string Name => "Export Mappings to CSV";

		public string Description => "Exports the I/O mappings of a device to a CSV file";

		public string ToolTipText => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public bool Enabled => true;

		public string[] BatchCommand => new[] { "device", "exportmappings" };

		public void ExecuteBatch(params string[] arguments)
		{
			if (arguments.Length != 3)
				throw new BatchWrongArgumentTypeException(BatchCommand, arguments.Length, "project handle, object guid and file");
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			IDeviceObject device = objectManager.GetObjectToRead(int.Parse(arguments[0], CultureInfo.CurrentCulture), new Guid(arguments[1])).Object as IDeviceObject;
			if (device == null)
				throw new ArgumentException("The object is no device", "arguments");
			List<string> lines = new List<string> { "Variable;Create Variable;Channel;Address;Type;Description" };
			foreach (IConnector connector in device.Connectors ?? new HostConnectorCollection(null, device))
			{
				foreach (IParameter parameter in connector.HostParameterSet.Cast<IParameter>().Where(p => p.ChannelType != ChannelType.None))
					AddLines(lines, parameter, parameter.VisibleName);
			}
			File.WriteAllLines(arguments[2], lines);
		}

		private static void AddLines(List<string> lines, IDataElement element, string stChannel)
		{
			IVariableMapping mapping = element.IoMapping.VariableMappings.Count > 0 ? element.IoMapping.VariableMappings[0] : null;
			lines.Add(string.Join(";", mapping?.Variable ?? string.Empty, mapping != null && mapping.CreateVariable ? "1" : "0", stChannel,
				element.IoMapping.IecAddress, element.BaseType, element.Description));
			if (element.HasSubElements)
			{
				foreach (IDataElement sub in element.SubElements)
					AddLines(lines, sub, stChannel + "." + sub.VisibleName);
			}
		}

		public bool IsVisible(bool bContextMenu) => false;

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
	}
}
