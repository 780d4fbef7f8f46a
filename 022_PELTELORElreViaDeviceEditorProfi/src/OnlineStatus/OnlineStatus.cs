/*
 * Decodes the extended diagnosis bytes of a PROFIBUS DP slave into typed blocks and turns them
 * into display texts. GetDiagBlocks splits the raw buffer using each block's header byte, and
 * ExtDiag.Create sorts the blocks into device-related data (or, under DPV1, status and alarm
 * entries), identifier-related and channel-related diagnosis, skipping any block whose decoding
 * throws. Each block class pulls its fields from the block bytes in its constructor, and text
 * lookup happens later through GetResourceTxt, which consults the GSD file's channel, unit and
 * general diagnosis tables. DiagMessageFactory maps single bits and multi-bit areas of a
 * description array to texts, and ModuleStatus expands two-bit module states.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceEditorProfibus;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.OnlineStatus
{
    class ExtDiag
    {
        internal byte[] deviceRelated;
        internal IdentifierRelatedDiag identDiag;
        internal List<ExtDiagnosisStatus> status = new List<ExtDiagnosisStatus>();
        internal List<ExtDiagnosisAlarm> alarms = new List<ExtDiagnosisAlarm>();
        internal List<ChannelRelatedDiag> channelDiags = new List<ChannelRelatedDiag>();

        /// <summary>
        /// Blocks are handled in buffer order. A later DP device-related or identifier-related
        /// block overwrites an earlier one, while statuses, alarms and channel entries accumulate;
        /// selection-3 blocks are split off by GetDiagBlocks but not kept here.
        /// </summary>
        internal static ExtDiag Create(byte extDiagLen, byte[] extDiag, bool dpv1)
        {
            List<DiagBlock> diagBlocks = GetDiagBlocks(extDiagLen, extDiag);
            ExtDiag result = new ExtDiag();
            foreach (DiagBlock block in diagBlocks)
            {
                // A block too short for its decoder throws (e.g. a one-byte device-related block
                // under DPV1, where data[1] does not exist), and the catch drops just that block
                // while the loop continues with the next.
                try
                {
                    if (block.selection == 0) // 0: Device-related diagnosis
                    {
                        if (dpv1) // DPV1: Device-related diagnosis
                        {
                            // Bit 7 of the byte after the header decides the kind: 0x81 gives a
                            // status entry, 0x01 an alarm.
                            if ((block.data[1] >> 7) == 1) // diag status
                            {
                                ExtDiagnosisStatus stat = new ExtDiagnosisStatus(block);
                                result.status.Add(stat);
                            }
                            else // diag alarm
                            {
                                ExtDiagnosisAlarm alarm = new ExtDiagnosisAlarm(block);
                                result.alarms.Add(alarm);
                            }
                        }
                        else // DP: Device-related diagnosis
                        {
                            // The header byte is left out, so a block of length 5 gives 4
                            // device-related bytes.
                            result.deviceRelated = new byte[block.length - 1];
                            Array.Copy(block.data, 1, result.deviceRelated, 0, block.length - 1);
                        }
                    }
                    else if (block.selection == 1) // 1: Identifier-related diagnosis
                    {
                        result.identDiag = new IdentifierRelatedDiag(block);
                    }
                    else if (block.selection == 2) // 2: Channel-related diagnosis
                    {
                        ChannelRelatedDiag channelDiag = new ChannelRelatedDiag(block);
                        result.channelDiags.Add(channelDiag);
                    }
                }
                catch (Exception)
                {
                    // ignore
                }
            }
            return result;
        }

        /// <summary>
        /// Walks the first extDiagLen bytes. The top two bits of each header byte select the block
        /// kind; for kinds 0 and 1 the low six bits give the block length including the header,
        /// e.g. header 0x45 selects 1 with length 5. Channel blocks are always 3 bytes and
        /// selection-3 blocks 1 byte.
        /// </summary>
        internal static List<DiagBlock> GetDiagBlocks(byte extDiagLen, byte[] extDiag)
        {
            List<DiagBlock> diagBlocks = new List<DiagBlock>();

            int idx = 0;
            while (idx < extDiagLen)
            {
                DiagBlock diagBlock = new DiagBlock();
                diagBlock.selection = (byte)(extDiag[idx] >> 6);
                switch (diagBlock.selection)
                {
                    case 0: // Device-related diagnosis, Status_Type = 0
                    case 1: // Identifier-related diagnosis
                        diagBlock.length = (byte)(extDiag[idx] & 0x3F);
                        break;
                    case 2: // Channel-related diagnosis
                        diagBlock.length = 3;
                        break;
                    case 3: // DPV1 related, Status_Type = 1, Alarm_Type
                        diagBlock.length = 1;
                        break;
                    default:
                        break;
                }
                // A length of zero (kind 0 or 1 with the low six bits 0), or a block that would
                // run past extDiagLen, ends parsing, and the bytes after it are dropped.
                if (diagBlock.length > 0 && (idx + diagBlock.length) <= extDiagLen)
                {
                    diagBlock.data = new byte[diagBlock.length];
                    Array.Copy(extDiag, idx, diagBlock.data, 0, diagBlock.data.Length);
                    diagBlocks.Add(diagBlock);
                    idx += diagBlock.length;
                }
                else
                {
                    break;
                }
            }
            return diagBlocks;
        }
    }

    /// <summary>
    /// One slice of the buffer: data starts with the header byte and holds length bytes in total.
    /// </summary>
    class DiagBlock
    {
        internal byte selection;
        internal byte length;
        internal byte[] data;
    }

    class IdentifierRelatedDiag
    {
        private readonly DiagBlock block;

        internal byte[] Identifier_Diagnosis_Data_Array;
        internal List<int> diagEntries = new List<int>();

        internal IdentifierRelatedDiag(DiagBlock block)
        {
            this.block = block;
            // The header byte is skipped; the remaining bytes form a bit list.
            Identifier_Diagnosis_Data_Array = new byte[block.data.Length - 1];
            Array.Copy(block.data, 1, Identifier_Diagnosis_Data_Array, 0, block.data.Length - 1);
            diagEntries = CreateDiagEntries(Identifier_Diagnosis_Data_Array);
        }

        /// <summary>
        /// Numbers each set bit from 1, least significant bit first: bit ii of byte i gives
        /// i*8+ii+1, so the bytes 0x01 0x04 give entries 1 and 11.
        /// </summary>
        private List<int> CreateDiagEntries(byte[] identifierArray)
        {
            List<int> result = new List<int>();

            for (int i = 0; i < identifierArray.Length; i++)
            {
                for (int ii = 0; ii < 8; ii++)
                {
                    byte val = (byte)((identifierArray[i] >> ii) & 0x1);
                    if (val == 1)
                    {
                        result.Add((i * 8) + ii + 1);
                    }
                }
            }
            return result;
        }
    }

    class ChannelRelatedDiag
    {
        private readonly DiagBlock block;

        internal byte Identifier_Number;
        internal byte Channel_Number;
        internal byte Input_Output_Selection;
        internal byte Error_Type;
        internal byte Channel_Type;
        internal string diagTxt = string.Empty;
        internal string diagHelp = string.Empty;

        /// <summary>
        /// Reads the fixed 3-byte layout: the low six bits of bytes 0 and 1 give identifier and
        /// channel, the top two bits of byte 1 the input/output selection, and byte 2 splits into a
        /// 5-bit error type and a 3-bit channel type. E.g. byte 2 = 0x46 gives error type 6 and
        /// channel type 2.
        /// </summary>
        internal ChannelRelatedDiag(DiagBlock block)
        {
            this.block = block;
            Identifier_Number = (byte)(block.data[0] & 0x3F);
            Channel_Number = (byte)(block.data[1] & 0x3F);
            Input_Output_Selection = (byte)((block.data[1] & 0xC0) >> 6);
            Error_Type = (byte)(block.data[2] & 0x1F);
            Channel_Type = (byte)(block.data[2] >> 5);
        }

        /// <summary>
        /// Error types 0x10 to 0x1F are looked up in the GSD, first in the ChannelDiag of the
        /// module whose Reference equals module_ref and then in the file-wide table; lower codes
        /// use the fixed texts. If no table has the code, diagTxt and diagHelp keep their previous
        /// values.
        /// </summary>
        internal void GetResourceTxt(GsdFile gsd, long module_ref)
        {
            if(Error_Type >= 0x10 && Error_Type <= 0x1F)
            {
                if (gsd != null)
                {
                    Module mod = gsd.Modules.Find((match) => match.Reference == module_ref);
                    if (mod != null)
                    {
                        if (TryGetDiag(mod.ChannelDiag))
                            return;
                    }
                    TryGetDiag(gsd._channelDiag);
                }
            }
            else
            {
                diagTxt = GetErrorTxt(Error_Type);
            }
        }

        /// <summary>
        /// Returns true only when a text exists for Error_Type; the help text is optional and is
        /// taken only together with a found text.
        /// </summary>
        private bool TryGetDiag(ChannelDiag channelDiag)
        {
            if (channelDiag != null)
            {
                string value = string.Empty;
                if (channelDiag._htValueText.TryGetValue(Error_Type, out value))
                {
                    diagTxt = value;
                    string diagHelp = string.Empty;
                    if (channelDiag._htValueHelp.TryGetValue(Error_Type, out diagHelp))
                    {
                        this.diagHelp = diagHelp;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Codes 1 to 9 have fixed texts; any other value, including 0, yields an empty string.
        /// </summary>
        private static string GetErrorTxt(byte errorType)
        {
            switch (errorType)
            {
                case 0x01:
                    return "Short circuit";
                case 0x02:
                    return "Undervoltage";
                case 0x03:
                    return "Overvoltage";
                case 0x04:
                    return "Overload";
                case 0x05:
                    return "Overtemperature";
                case 0x06:
                    return "Line break";
                case 0x07:
                    return "Upper limit value exceeded";
                case 0x08:
                    return "Lower limit value underrun";
                case 0x09:
                    return "Error";
            }
            return string.Empty;
        }
    }

    class StatusMessage
    {
        private readonly ExtDiagnosisStatus status;

        internal byte Diag_Type_Number;

        internal StatusMessage(ExtDiagnosisStatus status)
        {
            this.status = status;
            // Unlike ExtDiagnosisStatus.status_type, the whole byte is kept, including bit 7, and
            // serves as the unit diagnosis key.
            Diag_Type_Number = status.block.data[1];
        }

        /// <summary>
        /// If the GSD has a unit diagnosis type for this number, its own bits and areas decode the
        /// status description; otherwise the GSD's general tables do. Both paths start at bit
        /// offset 24, and without a GSD the list is empty.
        /// </summary>
        internal List<DiagMessage> GetResourceTxt(GsdFile gsd)
        {
            if (gsd != null)
            {
                byte diagType = Diag_Type_Number;
                UnitDiagType unitDiag = null;
                if (gsd._unitDiagTypes.TryGetValue(diagType, out unitDiag))
                {
                    return DiagMessageFactory.GetMessages(unitDiag, status.Status_Data_Description);
                }
                else
                {
                    return DiagMessageFactory.GetMessages(24, status.Status_Data_Description, gsd._alDiagAreas, gsd._htDiagBits);
                }
            }
            return new List<DiagMessage>();
        }
    }

    class DiagMessage
    {
        internal string diagTxt = string.Empty;
        internal string diagHelp = string.Empty;
    }

    static class DiagMessageFactory
    {
        internal static List<DiagMessage> GetMessages(UnitDiagType diagType, byte[] desc)
        {
            return GetMessages(24, desc, diagType.diagAreas, diagType.diagBits);
        }

        /// <summary>
        /// Uses the GSD's general bit and area tables starting at bit 0 instead of 24.
        /// </summary>
        internal static List<DiagMessage> GetMessages(GsdFile gsd, byte[] desc)
        {
            return GetMessages(0, desc, gsd._alDiagAreas, gsd._htDiagBits);
        }

        /// <summary>
        /// Bit i of desc is looked up as diagnosis bit i+offset; bits without an entry are skipped,
        /// and so are bits whose on or off text is empty. An area is decoded only if its whole
        /// first-to-last span lies between offset and offset+desc.Length*8-1.
        /// </summary>
        internal static List<DiagMessage> GetMessages(ushort offset, byte[] desc, List<DiagArea> diagAreas, Dictionary<ushort, DiagBit> diagBits)
        {
            List<DiagMessage> messages = new List<DiagMessage>();
            for (ushort i = 0; i < desc.Length * 8; i++)
            {
                DiagBit diagBit;
                if (diagBits.TryGetValue((ushort)(i + offset), out diagBit))
                {
                    // Bits are counted least significant first within each byte: with offset 24
                    // and desc[0] = 0x02, diagnosis bit 25 counts as set.
                    bool isSet = (desc[i / 8] >> (i % 8) & 1) == 1;
                    DiagMessage msg = GetDiagMessage(diagBit, isSet);
                    if (msg != null)
                    {
                        messages.Add(msg);
                    }
                }
            }

            foreach (DiagArea diagArea in diagAreas)
            {
                if (diagArea.lFirstBit >= offset && diagArea.lLastBit < offset + (desc.Length * 8))
                {
                    ushort val = GetValue(offset, diagArea, desc);

                    DiagMessage msg = new DiagMessage();
                    msg.diagTxt = diagArea.GetText(val);
                    msg.diagHelp = diagArea.GetHelp(val);

                    // An area message is kept if either text or help is non-empty, and whichever
                    // is missing becomes an empty string.
                    if (!string.IsNullOrEmpty(msg.diagTxt) || !string.IsNullOrEmpty(msg.diagHelp))
                    {
                        if (string.IsNullOrEmpty(msg.diagTxt))
                            msg.diagTxt = string.Empty;

                        if (string.IsNullOrEmpty(msg.diagHelp))
                            msg.diagHelp = string.Empty;

                        messages.Add(msg);
                    }
                }
            }
            
            return messages;
        }

        /// <summary>
        /// Chooses the on or off text and help according to isSet and returns null when the chosen
        /// text is empty, even if a help text exists.
        /// </summary>
        private static DiagMessage GetDiagMessage(DiagBit diagBit, bool isSet)
        {
            bool hasText = false;

            DiagMessage msg = new DiagMessage();
            if (isSet)
            {
                if (!string.IsNullOrEmpty(diagBit.stTextOn))
                {
                    msg.diagTxt = diagBit.stTextOn;
                    hasText = true;
                }
                if (!string.IsNullOrEmpty(diagBit.stHelpOn))
                {
                    msg.diagHelp = diagBit.stHelpOn;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(diagBit.stTextOff))
                {
                    msg.diagTxt = diagBit.stTextOff;
                    hasText = true;
                }
                if (!string.IsNullOrEmpty(diagBit.stHelpOff))
                {
                    msg.diagHelp = diagBit.stHelpOff;
                }
            }

            if (hasText)
            {
                return msg;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Packs bits firstLocal..lastLocal into a number with the first bit as bit 0. E.g. offset
        /// 24, area 26..28 and desc[0] = 0x14 give local bits 2..4, of which 2 and 4 are set, so
        /// the result is 1 + 4 = 5.
        /// </summary>
        private static ushort GetValue(ushort offset, DiagArea diagArea, byte[] data)
        {
            int firstLocal = diagArea.lFirstBit - offset;
            int lastLocal = diagArea.lLastBit - offset;

            System.Collections.BitArray bitArray = new System.Collections.BitArray(data);

            ushort result = 0;
            for (int i = firstLocal; i <= lastLocal; i++)
            {
                if (bitArray.Get(i))
                {
                    result += (ushort)(1 << (i - firstLocal));
                }
            }
            return result;
        }
    }

    class ModuleStatus
    {
        private readonly ExtDiagnosisStatus diagStatus;
        private List<ModuleStatusEntry> entries = new List<ModuleStatusEntry>();

        internal ModuleStatus(ExtDiagnosisStatus diagStatus)
        {
            this.diagStatus = diagStatus;
            Entries = CreateStatusEntries(diagStatus.Status_Data_Description);
        }

        /// <summary>
        /// Each byte carries four modules as two-bit pairs, lowest pair first; pairs that are not
        /// zero become entries numbered from 1. E.g. byte 1 = 0x30 gives module 7 with status 3.
        /// </summary>
        private List<ModuleStatusEntry> CreateStatusEntries(byte[] Modul_Status_Array)
        {
            List<ModuleStatusEntry> result = new List<ModuleStatusEntry>();
            for (int i = 0; i < Modul_Status_Array.Length; i++)
            {
                for (int ii = 0; ii < 4; ii++)
                {
                    byte val = (byte)((Modul_Status_Array[i] >> (ii * 2)) & 0x3);
                    if (val != 0)
                    {
                        ModuleStatusEntry entry = new ModuleStatusEntry();
                        entry.ModuleNr = (i * 4) + ii + 1;
                        entry.status_entry = val;
                        result.Add(entry);
                    }
                }
            }
            return result;
        }

        internal List<ModuleStatusEntry> Entries
        {
            get { return entries; }
            private set { entries = value; }
        }
        
        internal class ModuleStatusEntry
        {
            private int moduleNr;
            internal byte status_entry;
            internal int ModuleNr
            {
                get { return moduleNr; }
                set { moduleNr = value; }
            }

            /// <summary>
            /// Values 1 to 3 have texts; zero pairs never become entries, so the empty fallback is
            /// not reached for entries built by ModuleStatus.
            /// </summary>
            public string Status
            {
                get { return GetStatusText(status_entry); }
            }

            private static string GetStatusText(byte status_entry)
            {
                switch (status_entry)
                {
                    case 0x1:
                        return "Module correct, data invalid due to fault";
                    case 0x2:
                        return "Wrong module in use, data invalid";
                    case 0x3:
                        return "No module in use, data invalid";
                }
                return string.Empty;
            }
        }
    }

    class ExtDiagnosisStatus
    {
        internal DiagBlock block;
        internal byte status_type;
        internal byte slot_number;
        internal byte status_specifier;
        internal byte[] Status_Data_Description;

        /// <summary>
        /// After the header, byte 1 holds the type in its low seven bits, byte 2 the slot, the low
        /// two bits of byte 3 the specifier, and bytes 4 onward the description. A 4-byte block
        /// gives an empty description, and a shorter one throws.
        /// </summary>
        internal ExtDiagnosisStatus(DiagBlock block)
        {
            this.block = block;
            status_type = (byte)(block.data[1] & 0x7F);
            slot_number = block.data[2];
            status_specifier = (byte)(block.data[3] & 0x3);
            Status_Data_Description = new byte[block.data.Length - 3 - 1];
            Array.Copy(block.data, 4, Status_Data_Description, 0, block.data.Length - 3 - 1);
        }
    }

    class ExtDiagnosisAlarm
    {
        internal DiagBlock block;
        internal byte Alarm_Type;
        internal byte slot_number;
        internal byte Alarm_Specifier;
        internal bool Additional_Acknowledge;
        internal byte Sequence_Number;
        internal byte[] Alarm_Data_Description;

        /// <summary>
        /// Same layout as the status block, except that byte 3 also holds the
        /// additional-acknowledge flag in bit 2 and a sequence number in bits 3 to 7. E.g. byte 3 =
        /// 0x2E gives specifier 2, acknowledge set and sequence number 5.
        /// </summary>
        internal ExtDiagnosisAlarm(DiagBlock block)
        {
            this.block = block;
            Alarm_Type = (byte)(block.data[1] & 0x7F);
            slot_number = block.data[2];
            Alarm_Specifier = (byte)(block.data[3] & 0x3);
            Additional_Acknowledge = (block.data[3] & 0x4) > 0;
            Sequence_Number = (byte)(block.data[3] >> 3);
            Alarm_Data_Description = new byte[block.data.Length - 3 - 1];
            Array.Copy(block.data, 4, Alarm_Data_Description, 0, block.data.Length - 3 - 1);
        }
    }

    class DiagnosisAlarm
    {
        private readonly ExtDiagnosisAlarm alarm;
        
        internal byte Alarm_Type_Number;

        internal DiagnosisAlarm(ExtDiagnosisAlarm alarm)
        {
            this.alarm = alarm;
            // Keeps the whole type byte, bit 7 included, as the unit diagnosis key, as
            // StatusMessage does.
            Alarm_Type_Number = alarm.block.data[1];
        }

        /// <summary>
        /// Only a matching unit diagnosis type gives texts; unlike StatusMessage there is no
        /// fallback to the general tables, so the list can be empty even with a GSD.
        /// </summary>
        internal List<DiagMessage> GetResourceTxt(GsdFile gsd)
        {
            if (gsd != null)
            {
                byte diagType = Alarm_Type_Number;
                UnitDiagType unitDiag = null;
                if (gsd._unitDiagTypes.TryGetValue(diagType, out unitDiag))
                {
                    return DiagMessageFactory.GetMessages(unitDiag, alarm.Alarm_Data_Description);
                }
            }
            return new List<DiagMessage>();
        }
    }
}
