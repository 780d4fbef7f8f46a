/*
 * Declares the device binding types for data locations; each call to GetDeviceBindingTypes returns
 * a new array holding the IED mapping and IED reports bindings.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using Protocols.DataLocation;
using System;
using System.Collections.Generic;

namespace MMS.Client.DataLocation
{
  [TypeGuid("{2C67D077-5881-49ED-8355-8C96A98FD8E4}")]
  class DataLocationProviders : IDataLocationProvider
  {

    public IEnumerable<Type> GetDeviceBindingTypes()
    {
      return new Type[]
      {
        typeof(MMS.Client.IEDs.Bindings.IedMappingBinding),
        typeof(MMS.Client.IEDs.Bindings.IedReportsBinding)
      };
    }
  }
}
