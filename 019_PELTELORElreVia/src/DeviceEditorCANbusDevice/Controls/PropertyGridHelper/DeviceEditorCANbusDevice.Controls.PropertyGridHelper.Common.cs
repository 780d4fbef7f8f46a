/*
 * Declares a string-validation contract and the handler delegates for property value changing and
 * changed events.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PropertyGridHelper
{
    public interface IStringValidator
    {
        String CheckString(String stInput);
    }

    public delegate void PropertyValueChangingHandler(object sender, PropertyValueChangingEventArgs e);

    public delegate void PropertyValueChangedHandler(object sender, PropertyValueChangedEventArgs e);
}
