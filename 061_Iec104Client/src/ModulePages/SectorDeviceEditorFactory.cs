/*
 * A factory that passes the string "1" and the sector editor type to its base.
 */
namespace Iec104.Client.ModulePages
{
    using PELTELOR.ElreVia.Core.Components;

    using CodeBaseUI.DeviceEditor;

    [TypeGuid("19dcd7a0-b601-4607-b936-b4fdfdc38c88")]
    public class SectorDeviceEditorFactory : AbstractDeviceEditorFactory
    {
        public SectorDeviceEditorFactory()
            : base("1", typeof(SectorDeviceEditor))
        {
        }
    }
}
