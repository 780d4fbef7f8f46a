/*
 * Describes an IO channel: its safety flag, channel type, texts, section and variable mappings.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    public interface IIoChannelDescription
    {
        bool Safety { get; set; }
        ChannelType IOChannelType { get; set; }
        string stName { get; set; }
        string stDescription { get; set; }
        string stDataType { get; set; }
        IParameterSection Section { get;  set; }
        VariableMapping VariableMapping { get; set; }
        List<VariableMapping> SubVariableMapping { get; set; }
    }
}
