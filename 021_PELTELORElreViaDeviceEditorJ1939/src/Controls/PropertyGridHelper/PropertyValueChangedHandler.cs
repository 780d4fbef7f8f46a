/*
 * Declares the handler signature for property value change events.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    public delegate void PropertyValueChangedHandler(object sender, PropertyValueChangedEventArgs e);
}
