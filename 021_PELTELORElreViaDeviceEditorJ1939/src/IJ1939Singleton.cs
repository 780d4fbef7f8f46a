using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorJ1939.Util;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The system instance of the J1939 editor (<see cref="J1939Singleton"/>), as the other
    /// classes of the editor reach it through <c>APEnvironment.J1939Singleton</c>.
    /// </summary>
    public interface IJ1939Singleton
    {
        ClipboardManager ClipboardManager { get; }

        J1939Notification NotificationHandler { get; }

        J1939LanguageModelProvider LanguageModelProvider { get; }

        IDeviceManagerBuffer J1939ManagerDeviceBuffer { get; }

        IDeviceManagerBuffer J1939ECUDeviceBuffer { get; }
    }
}
