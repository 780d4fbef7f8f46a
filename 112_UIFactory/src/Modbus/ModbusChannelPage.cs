using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceObject;
using UIFactory.Resources;

namespace UIFactory.Modbus
{
    /// <summary>
    /// The page that lists the channels of a Modbus master, one row each, in a data table; a
    /// double-click on a row asks the editor to edit that channel.
    /// </summary>
    public class ModbusChannelPage : ModbusPage<ModbusChannelItem>, IModbusChannelPage
    {
        protected override IEnumerable<(string Header, string Property, bool AlignRight)> Columns => new[]
        {
            (string.Empty, "Line", false),
            (Strings.ModbusPage_Name, "Name", false),
            (Strings.ModbusPage_AccessType, "AccessType", false),
            (Strings.ModbusPage_Trigger, "Trigger", false),
            (Strings.ModbusPage_ReadOffset, "ReadOffset", true),
            (Strings.ModbusPage_Length, "ReadLength", true),
            (Strings.ModbusPage_ErrorHandling, "ErrorHandling", false),
            (Strings.ModbusPage_WriteOffset, "WriteOffset", true),
            (Strings.ModbusPage_Length, "WriteLength", true),
            (Strings.ModbusPage_Comment, "Comment", false),
        };

        protected override ModbusChannelItem CreateItem(IParameter21 channel, int line) => new ModbusChannelItem(channel, line);

        protected override long ParamId(ModbusChannelItem item) => item.ParamId;
    }
}
