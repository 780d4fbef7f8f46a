/*
 * Event handler delegate with the standard sender and EventArgs signature.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    public delegate void ODChangedEventHandler(object sender, EventArgs e);
}
