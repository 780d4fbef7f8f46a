// Stands in for the host framework's IEC 61850 device editor: the customization a controller family gives it.
using System;

namespace PELTELOR.ElreVia.DeviceEditorIEC61850
{
    public interface IIEC61850Customization
    {
        Guid CodeGenerator { get; }

        string DefaultEthernetPort { get; }

        bool HideNodeProperty(string stPropertyName, object tnCurrentAuswahlNodeR);
    }
}
