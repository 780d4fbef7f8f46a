/*
 * Creates, loads and saves the SDO list of the meta object in MetaObject. The shorter CreateSDO
 * omits the SDOType, and the longer one sets it.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public interface ISDOManager
    {
        IMetaObject MetaObject { get; set; }
        ISDO CreateSDO(uint uiIndex, ushort usSubIndex, string stName, TypeClass DataType, string stValue);
        ISDO CreateSDO(uint uiIndex, ushort usSubIndex, string stName, TypeClass DataType, string stValue, SDOType eType);
        IList<ISDO> LoadSDOs();
        void SaveSDOs(IList<ISDO> lSDOs);
    }
}
