/*
 * Editor page for the CPU's general parameters, built around a CpuParametersControl created from
 * the editor frame.
 */
using PELTELOR.ElreVia.DeviceEditor;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Forwards the editor-page calls to a CpuParametersControl.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{7597503f-a12c-40f1-9af9-f14a1966916b}")]
    public class CpuParametersPage : CpuControlPage<CpuParametersControl>
    {
        public CpuParametersPage(IDeviceEditorFrame deviceEditorFrame)
            : base(new CpuParametersControl(deviceEditorFrame))
        {
        }

        public override string PageName
        {
            get { return Strings.Cpu_GeneralParameters; }
        }

        public override string PageIdentifier
        {
            // A fixed key that does not change with the language, unlike PageName, which is read
            // from the resources.
            get { return "CpuParameters"; }
        }
    }
}
