using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceObject;
using UIFactory.Resources;

namespace UIFactory.Modbus
{
    /// <summary>
    /// The page that lists the initial values a Modbus master writes, one row each, in a data table; a
    /// double-click on a row asks the editor to edit that value.
    /// </summary>
    public class ModbusInitPage : ModbusPage<ModbusInitItem>, IModbusInitPage
    {
        protected override IEnumerable<(string Header, string Property, bool AlignRight)> Columns => new[]
        {
            (string.Empty, "Line", false),
            (Strings.ModbusPage_AccessType, "AccessType", false),
            (Strings.ModbusPage_RegisterOffset, "WriteOffset", true),
            (Strings.ModbusPage_Length, "WriteLength", true),
            (Strings.ModbusPage_DefaultValue, "DefaultValue", true),
            (Strings.ModbusPage_Comment, "Comment", false),
        };

        protected override ModbusInitItem CreateItem(IParameter21 channel, int line) => new ModbusInitItem(channel, line);

        protected override long ParamId(ModbusInitItem item) => item.ParamId;
    }
}
