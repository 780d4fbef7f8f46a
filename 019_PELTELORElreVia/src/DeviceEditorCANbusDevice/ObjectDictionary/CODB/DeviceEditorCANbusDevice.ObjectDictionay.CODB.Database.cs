using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB
{
    /// <summary>
    /// Implicit values 0 to 4 with MANDATORY first, so a default value is MANDATORY.
    /// </summary>
    public enum ValueAttribute
    {
        MANDATORY,
        OPTIONAL,
        LIMITED,
        EMPTY,
        CONSTANT
    };

    public delegate void DatabaseChangedHandler(object sender, EventArgs e);
}
