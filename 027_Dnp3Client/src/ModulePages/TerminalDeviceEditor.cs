/*
 * Provides an editor for one kind of terminal device. The factory scores each device object with
 * GetMatch and, through Create, builds an editor whose only page is the general parameters page,
 * bound to the editor's frame.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using CodeBaseUI.DeviceEditor;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.DeviceEditor;

namespace Dnp3.Client.ModulePages
{
    [TypeGuid("{4572367d-00f6-421d-91c4-06c89f5c1d75}")]
    public class TerminalDeviceEditor : AbstractDeviceEditor
    {
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            AddEditorPages(new TerminalGeneralParametersPage(DeviceEditorFrame));
        }
    }

    [TypeGuid("{530984a0-b986-4223-850b-465f12841821}")]
    public class TerminalDeviceEditorFactory : IDeviceEditorFactory
    {
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            // Both arguments are ignored, and each call returns a new editor.
            return new TerminalDeviceEditor();
        }

        public int GetMatch(IDeviceObject deviceObject)
        {
            IModuleIdentification dev = deviceObject.DeviceIdentification as IModuleIdentification;
            int match = -1;
            // The score is 1000 only for id "1026 8002" with module id "1". Any other id, or an
            // identification that is not a module identification, leaves -1.
            if ((deviceObject.DeviceIdentification.Id == "1026 8002") && (dev != null) && (dev.ModuleId == "1"))
            {
                match = 1000;
            }
            return match;
        }
    }
}
