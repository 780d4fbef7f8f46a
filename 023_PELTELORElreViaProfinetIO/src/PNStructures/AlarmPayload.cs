/*
 * Turns the user-structure bytes of an alarm notification into typed entries. Read picks the
 * layout from the alarm's USI, walks the big-endian bytes with ReadUInt16 and returns a list of
 * AlarmPayloadItem subclasses. The channel diagnosis USIs yield one ChannelDiagnosisItem per whole
 * fixed-size record. The maintenance USI yields exactly one MaintenanceItem, and every other USI
 * yields one ManufacturerItem holding the raw bytes. Callers tell entries apart by their runtime
 * type, since the base class carries no data.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    /// <summary>
    /// One entry of the user structure of an alarm or a diagnosis record.
    /// </summary>
    internal class AlarmPayloadItem
    {
    }

    /// <summary>
    /// A channel diagnosis entry (USI 0x8000), or with extended values (USI 0x8002).
    /// </summary>
    internal class ChannelDiagnosisItem : AlarmPayloadItem
    {
        internal ushort channelNumber;
        internal ushort channelProperties;
        internal ushort channelErrorType;
        /// <summary>
        /// True only on entries read from USI 0x8002 data; on 0x8000 entries the two extended
        /// fields below stay 0.
        /// </summary>
        internal bool hasExtDiag;
        internal ushort extChannelErrorType;
        internal uint extChannelAddValue;

        /// <summary>
        /// Bits 11-12 of the channel properties: 0 fault, 1 maintenance required, 2 maintenance
        /// demanded, 3 qualified (advice).
        /// </summary>
        internal DiagnosisSeverity Severity
        {
            get
            {
                switch ((channelProperties >> 9) & 0x3)
                {
                    case 1:
                        return DiagnosisSeverity.MaintenanceRequired;
                    case 2:
                        return DiagnosisSeverity.MaintenanceDemanded;
                    case 3:
                        return DiagnosisSeverity.Advice;
                    // The mask leaves only 0 to 3, so this branch is reached only by 0.
                    default:
                        return DiagnosisSeverity.Fault;
                }
            }
        }
    }

    /// <summary>
    /// A maintenance entry (USI 0x8100).
    /// </summary>
    internal class MaintenanceItem : AlarmPayloadItem
    {
        internal uint maintenanceStatus;
    }

    /// <summary>
    /// Manufacturer data (any other USI), kept as bytes.
    /// </summary>
    internal class ManufacturerItem : AlarmPayloadItem
    {
        internal ushort usi;
        internal byte[] data;
    }

    /// <summary>
    /// Reads the user structure of an alarm (big-endian) into its entries.
    /// </summary>
    internal static class AlarmPayload
    {
        internal const ushort USI_CHANNEL_DIAGNOSIS = 0x8000;
        internal const ushort USI_EXT_CHANNEL_DIAGNOSIS = 0x8002;
        internal const ushort USI_MAINTENANCE = 0x8100;

        internal static List<AlarmPayloadItem> Read(AlarmNotification alarm)
        {
            List<AlarmPayloadItem> items = new List<AlarmPayloadItem>();
            // A null Data is read as zero bytes: channel diagnosis then yields an empty list,
            // maintenance a status of 0, and any other USI a ManufacturerItem with an empty array.
            byte[] data = alarm.Data ?? new byte[0];
            int pos = 0;
            switch (alarm.USI)
            {
                case USI_CHANNEL_DIAGNOSIS:
                case USI_EXT_CHANNEL_DIAGNOSIS:
                    bool ext = alarm.USI == USI_EXT_CHANNEL_DIAGNOSIS;
                    // Record length in bytes: three words, plus for the extended form the extended
                    // error type word and a two-word add value.
                    int size = ext ? 12 : 6;
                    // Only whole records are read and trailing bytes are dropped. Example: 14
                    // bytes of USI 0x8000 give records at 0 and 6; then 12 + 6 > 14 ends the loop
                    // and 2 bytes are ignored.
                    while (pos + size <= data.Length)
                    {
                        ChannelDiagnosisItem item = new ChannelDiagnosisItem();
                        item.channelNumber = ReadUInt16(data, pos);
                        item.channelProperties = ReadUInt16(data, pos + 2);
                        item.channelErrorType = ReadUInt16(data, pos + 4);
                        if (ext)
                        {
                            item.hasExtDiag = true;
                            item.extChannelErrorType = ReadUInt16(data, pos + 6);
                            // High word first: words 0x0001 and 0x0002 give 0x00010002.
                            item.extChannelAddValue = (uint)((ReadUInt16(data, pos + 8) << 16) | ReadUInt16(data, pos + 10));
                        }
                        items.Add(item);
                        pos += size;
                    }
                    break;
                case USI_MAINTENANCE:
                    MaintenanceItem maintenance = new MaintenanceItem();
                    // Shorter data leaves the status at 0 and still adds the item, so this USI
                    // always yields exactly one entry.
                    if (data.Length >= 4)
                    {
                        maintenance.maintenanceStatus = (uint)((ReadUInt16(data, 0) << 16) | ReadUInt16(data, 2));
                    }
                    items.Add(maintenance);
                    break;
                default:
                    ManufacturerItem manufacturer = new ManufacturerItem();
                    manufacturer.usi = alarm.USI;
                    // The item refers to the array read above; no copy is made here.
                    manufacturer.data = data;
                    items.Add(manufacturer);
                    break;
            }
            return items;
        }

        /// <summary>
        /// Big-endian: bytes 0x12, 0x34 give 0x1234. There is no bounds check, so callers must keep
        /// pos + 1 inside the array.
        /// </summary>
        private static ushort ReadUInt16(byte[] data, int pos)
        {
            return (ushort)((data[pos] << 8) | data[pos + 1]);
        }
    }
}
