/*
 * Builds one display row for a WPF plugin's initialization list from a parameter object. The
 * constructor fills the row only when the parameter is non-null and its type matches the Modbus
 * init type. It reads the function code, initial value, write offset and write length from the
 * parameter's sub-elements. Offset and length are then normalized together by a helper before
 * being stored.
 */
using System;
using System.Linq;
using System.Windows;

using PELTELOR.ElreVia.DeviceObject;

using ModbusHelper;

namespace UIFactory.Modbus
{
    /// <summary>
    /// 用于初始化插件WPF的Model
    /// </summary>
    public class ModbusInitItem
    {
        public ModbusInitItem(IParameter21 channel, int line)
        {
            // If this check fails, every property keeps its default: ParamId is 0 and the strings
            // are null, not empty.
            if (channel != null
                && channel.ParamType == ModbusChannelInit.ParameterType)
            {
                ParamId = channel.Id;
                Line = $"{line}";
                AccessType = ModbusTexts.GetFunctionCodeText(channel.SubElements[ModbusChannelInit.FunctionCode].Value);
                Comment = channel.UserComment;
                DefaultValue = channel.SubElements[ModbusChannelInit.InitValue].Value;
                var offset = channel.SubElements[ModbusChannelInit.WriteOffset].Value;
                var length = channel.SubElements[ModbusChannelInit.WriteLength].Value;
                string offsetStr;
                string lengthStr;
                // The helper may clear both values together, so a row never shows an offset
                // without a valid length.
                SetOffsetAndLengthText(offset, out offsetStr, length, out lengthStr);
                WriteOffset = offsetStr;
                WriteLength = lengthStr;
            }
        }
        /// <summary>
        /// 参数id
        /// </summary>
        public long ParamId { get; set; }
        /// <summary>
        /// 行号
        /// </summary>
        public string Line { get; set; }
        /// <summary>
        /// 访问类型
        /// </summary>
        public string AccessType { get; set; }
        /// <summary>
        /// 偏移
        /// </summary>
        public string WriteOffset { get; set; }
        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue { get; set; }
        /// <summary>
        /// 长度
        /// </summary>
        public string WriteLength { get; set; }
        /// <summary>
        /// 注释
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// 设置偏移地址与长度
        /// </summary>
        /// <param name="offset">偏移地址（10进制）</param>
        /// <param name="offsetOut">显示偏移地址（16进制）</param>
        /// <param name="length">长度（10进制）</param>
        /// <param name="lengthOut">长度</param>
        private void SetOffsetAndLengthText(string offset, out string offsetOut, string length, out string lengthOut)
        {
            int tempInt;

            // A missing, non-numeric, zero or negative length clears both outputs; for example,
            // "0" gives an empty offset and an empty length.
            if (!string.IsNullOrEmpty(length)
                && int.TryParse(length, out tempInt)
                && tempInt > 0)
            {
                lengthOut = length;
            }
            else
            {
                lengthOut = string.Empty;
                offsetOut = string.Empty;
                return;
            }

            if (string.IsNullOrEmpty(offset))
            {
                lengthOut = string.Empty;
                offsetOut = string.Empty;
                return;
            }

            // Offsets already written with the "16#" prefix pass through unchanged, and the digits
            // after the prefix are not checked.
            if (offset.Contains(@"16#"))
            {
                offsetOut = offset;
                return;
            }

            int offsetInt;

            if (int.TryParse(offset, out offsetInt))
            {
                // A decimal offset becomes uppercase hex with at least four digits, so "100"
                // becomes "16#0064" and "255" becomes "16#00FF".
                offsetOut = $"16#{offsetInt:X4}";
                return;
            }
            // Offset text that has no prefix and is not an integer clears both outputs, including
            // the length already set above.
            lengthOut = string.Empty;
            offsetOut = string.Empty;
        }
    }
}
