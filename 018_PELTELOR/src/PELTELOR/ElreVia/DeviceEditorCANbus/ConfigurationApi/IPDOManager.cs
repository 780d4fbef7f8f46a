/*
 * Creates, loads and saves the PDOs of one type for the meta object in MetaObject. SavePDOs takes
 * the whole list for that type.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public interface IPDOManager
    {
        IMetaObject MetaObject { get; set; }
        IPDO CreatePDO(PDOType eType, uint uiIndex);
        IPDOMapping CreateMapping(uint uiIndex, ushort usSubIndex, uint uiBitLength);
        IList<IPDO> LoadPDOs(PDOType eType);
        void SavePDOs(PDOType eType, IList<IPDO> lPDOs);
    }
}
