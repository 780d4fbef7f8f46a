using PELTELOR.ElreVia.Core.Device;

namespace Evsatro.DiagramEditor
{
    /// <summary>
    /// Chooses which library categories the library browser shows for a target.
    /// </summary>
    public interface ILibraryBrowserFilterCategory
    {
        bool IsMatch(IDeviceIdentification targetIdentification);

        bool Filter(int category);
    }
}
