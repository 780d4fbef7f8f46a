using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CommunityToolkit.Diagnostics;
using TargetWizard.Fieldbuses;
using TargetWizard.TargetModels;

namespace TargetWizard.TargetPages.FieldbusWizardPage;

/// <summary>
/// The entry ports of the target's fieldbus with the masters and slaves the user can pick for each.
/// </summary>
internal class FieldbusViewModel
{
    public FieldbusViewModel(ITargetModel targetModel, IWizardFieldbus fieldbus)
    {
        Guard.IsNotNull(targetModel, nameof(targetModel));
        Guard.IsNotNull(fieldbus, nameof(fieldbus));

        TargetModel = targetModel;
        EntryPorts = fieldbus.EntryPorts.Select(entryPort => new EntryPortModel(entryPort)).ToList();
    }

    public ITargetModel TargetModel { get; }

    public IList<EntryPortModel> EntryPorts { get; }

    /// <summary>
    /// Writes one Fieldbuses/EntryPort element per entry port with a chosen device. The port's
    /// interface, where it has one, holds the chosen devices; a master holds its chosen slaves.
    /// </summary>
    public void UpdateXML(XElement wizardXml)
    {
        foreach (var entryPort in EntryPorts.Where(port => port.Devices.Any(device => device.IsSelected)))
        {
            var entryPortElement = new XElement("EntryPort", new XAttribute("Name", entryPort.EntryPort.DisplayName ?? string.Empty));
            var parentElement = entryPortElement;
            if (entryPort.EntryPort.FieldbusIntrface != null)
            {
                parentElement = CreateFieldbusElement(entryPort.EntryPort.FieldbusIntrface);
                entryPortElement.Add(parentElement);
            }

            AddSelectedDevices(parentElement, entryPort.Devices);

            var fieldbusesElement = wizardXml.Element("Fieldbuses");
            if (fieldbusesElement == null)
            {
                fieldbusesElement = new XElement("Fieldbuses");
                wizardXml.Add(fieldbusesElement);
            }

            fieldbusesElement.Add(entryPortElement);
        }
    }

    private static void AddSelectedDevices(XElement parentElement, IEnumerable<FieldbusDeviceModel> devices)
    {
        foreach (var device in devices.Where(device => device.IsSelected))
        {
            var deviceElement = CreateFieldbusElement(device.Device);
            AddSelectedDevices(deviceElement, device.Children);
            parentElement.Add(deviceElement);
        }
    }

    private static XElement CreateFieldbusElement(IWizardFieldbusDevice device)
    {
        return new XElement("Fieldbus",
            new XAttribute("Name", device.BaseName),
            new XAttribute("Type", device.Identification.Type),
            new XAttribute("Id", device.Identification.Id),
            new XAttribute("Version", device.Identification.Version));
    }

    /// <summary>
    /// An entry port with its masters (each with its slaves) followed by its own slaves.
    /// </summary>
    internal class EntryPortModel
    {
        public EntryPortModel(IWizardFieldbusEntryPort entryPort)
        {
            EntryPort = entryPort;
            Devices = entryPort.Masters
                .Select(master => new FieldbusDeviceModel(master, master.Slaves.Select(slave => new FieldbusDeviceModel(slave))))
                .Concat(entryPort.Slaves.Select(slave => new FieldbusDeviceModel(slave)))
                .ToList();
        }

        public IWizardFieldbusEntryPort EntryPort { get; }

        public IList<FieldbusDeviceModel> Devices { get; }
    }

    /// <summary>
    /// A device the user can tick; nothing is ticked at first.
    /// </summary>
    internal class FieldbusDeviceModel
    {
        public FieldbusDeviceModel(IWizardFieldbusDevice device, IEnumerable<FieldbusDeviceModel> children = null)
        {
            Device = device;
            Children = children?.ToList() ?? new List<FieldbusDeviceModel>();
        }

        public IWizardFieldbusDevice Device { get; }

        public bool IsSelected { get; set; }

        public IList<FieldbusDeviceModel> Children { get; }
    }
}
