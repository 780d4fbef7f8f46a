// Namespaces of the program's own libraries that 064 names in using directives. It takes no type from most of them; the types it takes from the shape-controller and cable ones are not written yet.
namespace Evsatro.Devices.DeviceData.Modules { }
namespace Evsatro.Devices.ProjectUpdate { }
namespace Evsatro.Devices.ShapeControllers.Cables { }
namespace Evsatro.Devices.ShapeControllers.ConfigBase { }
namespace Evsatro.Devices.ShapeControllers.Racks { }
namespace Evsatro.Devices.ShapeControllers.ShapeControllersBase { }
namespace Evsatro.Devices.VickieDevices { }
namespace Hadron.Objects.EventConfiguration { }
namespace LantaLor.DeviceData.Modules.Input { }
namespace LantaLor.ShapeControllers.Acessories { }
namespace LantaLor.ShapeControllers.Modules.IOs { }
namespace LantaLor.ShapeControllers.Modules.Racks { }
namespace Veltebex.Hadron.PluginDevices { }
namespace OEM { }
namespace DeviceEditorIEC61850.DeviceData.Configurations { }
