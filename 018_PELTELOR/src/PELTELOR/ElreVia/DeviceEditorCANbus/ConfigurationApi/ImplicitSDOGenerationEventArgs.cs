using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Raised when a device's implicit SDOs are generated; handlers may change the SDOs in the list.
    /// </summary>
    public class ImplicitSDOGenerationEventArgs : EventArgs
    {
        public ImplicitSDOGenerationEventArgs(IMetaObject metaDevice, List<ISDO> sdos)
        {
            MetaDevice = metaDevice;
            SDOs = sdos;
        }

        public IMetaObject MetaDevice { get; private set; }

        public List<ISDO> SDOs { get; private set; }
    }
}
