// Stands in for the host framework's IEC 61850 export command: it writes the server device's configuration (the logical devices and nodes of its IEC 61850 project description) as a plain SCL file.
using System;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorIEC61850
{
	[TypeGuid("{D879BB1A-E736-4E9F-AB7B-9049CCADD9D1}")]
	public class HostIec61850ExportCommand : ICommand
	{
		private static readonly XNamespace Scl = "http://www.iec.ch/61850/2003/SCL";

		public Guid Category => new Guid("{61ACA6D6-F298-47be-972E-99601E7E9410}");

		public string Name => "IEC 61850 Export";

		public string Description => "Exports the IEC 61850 server configuration";

		public string ToolTipText => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public bool Enabled => ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject != null;

		public string[] BatchCommand => new[] { "iec61850", "export" };

		/// <summary>
		/// The arguments are the file to write and the guid of the server device in the primary project.
		/// </summary>
		public void ExecuteBatch(params string[] arguments)
		{
			if (arguments == null || arguments.Length < 2)
				throw new BatchExecutionException(BatchCommand, "A file and a server device are expected.");
			IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject;
			IMetaObject server = ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetObjectToRead(project.Handle, new Guid(arguments[1]));
			XElement ied = new XElement(Scl + "IED", new XAttribute("name", server.Name));
			foreach (IConnector connector in ((IDeviceObject)server.Object).Connectors.Cast<IConnector>().Where(c => c.ModuleType == 512 && c.CustomItems != null))
			{
				foreach (ICustomItem item in connector.CustomItems)
				{
					XElement logicalDevice = XDocument.Parse(item.Data).Element("IEC61850ProjectDescription")?.Element("Server")?.Element("LogicalDevice");
					if (logicalDevice == null)
						continue;
					ied.Add(new XElement(Scl + "AccessPoint", new XAttribute("name", "AP1"), new XElement(Scl + "Server",
						new XElement(Scl + "LDevice", new XAttribute("inst", (string)logicalDevice.Element("DeviceName") ?? string.Empty),
							new XElement(Scl + "LN0", new XAttribute("lnClass", "LLN0"), new XAttribute("inst", string.Empty), new XAttribute("lnType", "LLN0")),
							logicalDevice.Elements("LogicalNode").Select(node => new XElement(Scl + "LN",
								new XAttribute("lnClass", (string)node.Element("NodeName") ?? string.Empty),
								new XAttribute("inst", (string)node.Element("sLNIndex") ?? string.Empty),
								new XAttribute("lnType", (string)node.Element("NodeName") ?? string.Empty),
								new XAttribute("desc", (string)node.Element("NodeText") ?? string.Empty)))))));
				}
			}
			new XDocument(new XElement(Scl + "SCL", new XAttribute("version", "2007"), new XElement(Scl + "Header", new XAttribute("id", project.Path ?? string.Empty)), ied))
				.Save(arguments[0]);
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
