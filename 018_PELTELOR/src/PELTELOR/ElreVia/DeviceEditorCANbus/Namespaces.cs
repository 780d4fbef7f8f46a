// Namespaces of this part that its files name in using directives but take no type from.
namespace PELTELOR.ElreVia.DeviceEditorCANbus.AdapterForElrevia320 { }
namespace PELTELOR.ElreVia.DeviceEditorCANbus.CanEds { }
namespace PELTELOR.ElreVia.DeviceEditorCANbus.CommunicationSettings { }
