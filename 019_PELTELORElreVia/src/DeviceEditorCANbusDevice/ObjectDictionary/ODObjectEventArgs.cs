/*
 * Event arguments that carry the object-dictionary object an event concerns.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    public class ODObjectEventArgs : EventArgs
    {
        public ODObjectEventArgs(IODObject obj)
        {
            Object = obj;
        }

        public IODObject Object { get; set; }
    }
}
