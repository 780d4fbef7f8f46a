using PELTELOR.ElreVia.Core.Device;

namespace Evsatro.DiagramEditor
{
    /// <summary>
    /// Chooses which devices the library browser shows for a target.
    /// </summary>
    public interface ILibraryBrowserFilterDevice
    {
        bool IsMatch(IDeviceIdentification targetIdentification);

        bool Filter(DevicesShapeControllers.DevicesBase.IDeviceBase deviceBase);
    }
}
