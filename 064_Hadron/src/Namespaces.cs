// Namespaces of the program's own libraries that 064 names in using directives and takes no type from.
namespace Evsatro.Devices.ShapeControllers.ConfigBase { }
namespace Evsatro.Devices.ShapeControllers.ShapeControllersBase { }
namespace Hadron.Objects.EventConfiguration { }
namespace LantaLor.DeviceData.Modules.Input { }
namespace Veltebex.Hadron.PluginDevices { }
namespace OEM { }
namespace DeviceEditorIEC61850.DeviceData.Configurations { }
