using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Raised when a device's PDO mapping is generated automatically; handlers may change the PDOs in the list.
    /// </summary>
    public class AutoPDOMappingGenerationEventArgs : EventArgs
    {
        public AutoPDOMappingGenerationEventArgs(IMetaObject metaDevice, List<IPDO> pdos, PDOType eType)
        {
            MetaDevice = metaDevice;
            PDOs = pdos;
            Type = eType;
        }

        public IMetaObject MetaDevice { get; private set; }

        public List<IPDO> PDOs { get; private set; }

        public PDOType Type { get; private set; }
    }
}
