/*
 * Turns one packed Modbus channel parameter into a row of display strings. The constructor reads
 * the channel's sub-elements and converts function code, error handling and trigger to text
 * through ModbusTexts. Each read and write offset/length pair goes through SetOffsetAndLengthText,
 * which either blanks both or renders the offset in 16# hex. Cycle time is parsed before the
 * trigger text because that text is built from it.
 */
using System;

namespace UIFactory.Modbus
{
    using PELTELOR.ElreVia.DeviceObject;
    using ModbusHelper;

    public class ModbusChannelItem
    {
        public ModbusChannelItem(IParameter21 channel, int line)
        {
            // A null channel, or a channel of another parameter type, leaves every property at its
            // default: null strings, zero ParamId and CycleTime, and false IsCyclic.
            if (channel != null && channel.ParamType == ModbusChannelPacked.ParameterType)
            {
                ParamId = channel.Id;
                Line = string.Format("{0}", line);
                Name = channel.VisibleName;
                AccessType = ModbusTexts.GetFunctionCodeText(channel.SubElements[ModbusChannelPacked.FunctionCode].Value);
                ErrorHandling = ModbusTexts.GetErrorHandlingText(channel.SubElements[ModbusChannelPacked.ErrorHandling].Value);
                Comment = channel.UserComment;

                var offset = channel.SubElements[ModbusChannelPacked.ReadOffset].Value;
                var length = channel.SubElements[ModbusChannelPacked.ReadLength].Value;
                SetOffsetAndLengthText(offset, out var readOffset, length, out var readLength);
                ReadOffset = readOffset;
                ReadLength = readLength;

                offset = channel.SubElements[ModbusChannelPacked.WriteOffset].Value;
                length = channel.SubElements[ModbusChannelPacked.WriteLength].Value;
                SetOffsetAndLengthText(offset, out var writeOffset, length, out var writeLength);
                WriteOffset = writeOffset;
                WriteLength = writeLength;

                // A missing sub-element, or an empty or non-numeric value, leaves CycleTime at 0,
                // so the trigger text below is then built with "0".
                var cycleTime = channel.SubElements[ModbusChannelPacked.CycleTime]?.Value;
                if (!string.IsNullOrEmpty(cycleTime) && uint.TryParse(cycleTime, out var parsedCycleTime))
                {
                    CycleTime = parsedCycleTime;
                }
                var trigger = channel.SubElements[ModbusChannelPacked.Trigger].Value;
                // Cyclic only when the raw trigger string equals "5" exactly; a value such as "05"
                // does not match.
                IsCyclic = trigger == string.Format("{0}", 5);
                Trigger = ModbusTexts.GetTriggerText(trigger, string.Format("{0}", CycleTime));
            }
        }

        public long ParamId { get; set; }
        public string Line { get; set; }
        public string Name { get; set; }
        public string AccessType { get; set; }
        public string Trigger { get; set; }
        public string ReadOffset { get; set; }
        public string ReadLength { get; set; }
        public string ErrorHandling { get; set; }
        public string WriteOffset { get; set; }
        public string WriteLength { get; set; }
        public string Comment { get; set; }
        public bool IsCyclic { get; set; }
        public uint CycleTime { get; set; }

        /// <summary>
        /// Both outputs are filled only when length parses to a positive int and the offset is
        /// usable; otherwise both become empty. An offset already containing "16#" passes through
        /// unchanged, and a decimal one becomes four-digit uppercase hex, so "100" gives "16#0064".
        /// A non-numeric offset without the prefix blanks the length too.
        /// </summary>
        private void SetOffsetAndLengthText(string offset, out string offsetOut, string length, out string lengthOut)
        {
            if (!string.IsNullOrEmpty(length) && int.TryParse(length, out var parsedLength) && parsedLength > 0)
            {
                lengthOut = length;
                if (!string.IsNullOrEmpty(offset))
                {
                    if (offset.Contains("16#"))
                    {
                        offsetOut = offset;
                        return;
                    }
                    else if (int.TryParse(offset, out var i32Offset))
                    {
                        offsetOut = string.Format("16#{0:X4}", i32Offset);
                        return;
                    }
                }
            }
            lengthOut = string.Empty;
            offsetOut = string.Empty;
        }
    }
}
