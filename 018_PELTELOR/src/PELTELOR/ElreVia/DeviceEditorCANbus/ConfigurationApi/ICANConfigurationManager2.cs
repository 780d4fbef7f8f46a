/*
 * Adds no members to ICANConfigurationManager; it is only a separate type.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public interface ICANConfigurationManager2 : ICANConfigurationManager
    {
    }
}
