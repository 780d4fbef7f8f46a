/*
 * Reports the device binding types it supplies, as a sequence of Type.
 */
using System;
using DeviceBinding;

namespace Protocols.DataLocation
{
    public interface IDataLocationProvider
    {
        System.Collections.Generic.IEnumerable<Type> GetDeviceBindingTypes();
    }
}
