/*
 * Editor page for the CPU's synchronism settings, built around a CpuSynchronismControl created
 * from the editor frame.
 */
using PELTELOR.ElreVia.DeviceEditor;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Forwards the editor-page calls to a CpuSynchronismControl.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{d316712e-473f-4226-887c-f7da49e01e0c}")]
    public class CpuSynchronismPage : CpuControlPage<CpuSynchronismControl>
    {
        public CpuSynchronismPage(IDeviceEditorFrame deviceEditorFrame)
            : base(new CpuSynchronismControl(deviceEditorFrame))
        {
        }

        public override string PageName
        {
            get { return Strings.Cpu_Synchronism; }
        }

        public override string PageIdentifier
        {
            // A fixed key that does not change with the language, unlike PageName, which is read
            // from the resources.
            get { return "CpuSynchronism"; }
        }
    }
}
