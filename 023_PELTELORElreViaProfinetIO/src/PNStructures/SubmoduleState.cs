using System;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    /// <summary>
    /// The SubmoduleState word a PROFINET device reports for a submodule. With the format
    /// indicator (bit 15) set it holds AddInfo (bits 0-2), ARInfo (bits 7-10) and IdentInfo
    /// (bits 11-14); without it, bits 0-2 hold the detail of the old format.
    /// </summary>
    internal class SubmoduleState : IFormattable
    {
        internal enum ARInfos
        {
            OK = 0,
            Own = OK,
            ApplicationReadyPending = 1,
            SuperordinatedLocked = 2,
            LockedByIOController = 3,
            LockedByIOSupervisor = 4
        }

        internal enum IdentInfos
        {
            OK = 0,
            Substitute = 1,
            Wrong = 2,
            NoSubmodule = 3
        }

        internal enum Details
        {
            No_submodule = 0,
            Wrong_submodule = 1,
            LockedByIOController = 2,
            ApplicationReadyPending = 4,
            Substitute = 7
        }

        private readonly ushort value;

        internal SubmoduleState(ushort value)
        {
            this.value = value;
        }

        internal bool FormatIndicator
        {
            get { return (value & 0x8000) != 0; }
        }

        internal IdentInfos IdentInfo
        {
            get { return (IdentInfos)((value >> 11) & 0xF); }
        }

        internal ARInfos ARInfo
        {
            get { return (ARInfos)((value >> 7) & 0xF); }
        }

        internal bool TakeoverNotAllowed
        {
            get { return (value & 0x7) == 1; }
        }

        internal Details Detail
        {
            get { return (Details)(value & 0x7); }
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return value.ToString(format, formatProvider);
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
