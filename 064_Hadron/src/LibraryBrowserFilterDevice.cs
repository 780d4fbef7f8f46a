/*
 * Library browser device filter for NextoHX targets that returns false for NX9010, NX9020 and
 * NX4010 devices and true for any other device.
 */
using PELTELOR.ElreVia.Core.Components;
using Evsatro.DiagramEditor;
using Evsatro.Devices.DeviceData.DevicesBase;
using Evsatro.Devices.ShapeControllers.ConfigBase;
using Evsatro.Devices.ShapeControllers.DevicesBase;
using Evsatro.Devices.ShapeControllers.Modules;
using Evsatro.Devices.ShapeControllers.Racks;
using PELTELOR.ElreVia.Core.Device;
using CodeObject;
using NextoVickie;

namespace Hadron
{
  [TypeGuid("340AF645-A021-4F4C-850E-1806A8B1A083")]
  public class LibraryBrowserFilterDevice : ILibraryBrowserFilterDevice
  {
    public bool IsMatch(IDeviceIdentification targetIdentification)
    {
      // The filter applies only when the target is a NextoHX device.
      return AP.NextoHX.Looks.Target.IsDevice(targetIdentification);
    }

    public bool Filter(DevicesShapeControllers.DevicesBase.IDeviceBase deviceBase)
    {
      // Uses type tests rather than names, so subclasses of these three types also get false.
      return !(deviceBase is NX9010) && !(deviceBase is NX9020) && !(deviceBase is NX4010);
    }
  }
}
