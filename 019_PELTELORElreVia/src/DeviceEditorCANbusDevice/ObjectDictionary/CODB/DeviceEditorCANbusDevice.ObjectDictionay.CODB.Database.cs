using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB
{
    /// <summary>
    /// Implicit values 0 to 3 with MANDATORY first, so a default value is MANDATORY.
    /// </summary>
    public enum ValueAttribute
    {
        MANDATORY,
        OPTIONAL,
        LIMITED,
        EMPTY
    };

    public delegate void DatabaseChangedHandler(object sender, EventArgs e);
}
