/*
 * Claims the IEC 61850 server editor for one exact device identification id. Create ignores both
 * of its arguments and returns a fresh editor on every call.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Hadron.ModulePages
{
    [TypeGuid("{23cc0f7b-96fb-41ac-8ce9-b966b9fd7f40}")]
    public class Iec61850ServerDeviceEditorFactory : PELTELOR.ElreVia.DeviceEditor.IDeviceEditorFactory
    {
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            return new Iec61850ServerDeviceEditor();
        }

        public int GetMatch(IDeviceObject deviceObject)
        {
            int match = -1;

            // The comparison is exact and case-sensitive. Any other id leaves the score at -1,
            // while this id scores 1000.
            if (deviceObject.DeviceIdentification.Id == "160E 0001")
            {
                match = 1000;
            }

            return match;
        }
    }
}
