// Namespaces of this part that its files name in using directives but take no type from.
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.XmlSerializerGenerated { }
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectValues { }
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors.CANopenErrors.GeneralCANopenErrors { }
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.SRDO { }
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.IODescriptionStrategies.IOChannel { }
namespace PELTELOR.ElreVia.CANopenCommon.BGW { }
namespace PELTELOR.ElreVia.CANopenCommon.Controls.ExtendedTreeView { }
