/*
 * Holds one PDO's communication settings: COB-ID, inhibit time and event timer with flags saying
 * whether each is available, and a transmission type starting at 255 between min and max fields
 * defaulting to 0 and 255.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// stores the communication settings of a PDO
    /// </summary>
    public class PDOData : ICloneable
    {
        public uint uiCobID;
        public bool bPDOInhibitTimeAvailable;
        public bool bPDOEventTimerAvailable;
        public uint uiInhibitTime;
        public uint uiEventTimer;
        public ushort usTransmissionType = 255;
        public uint uiTransmissionMaxValue = 255;
        public uint uiTransmissionMinValue;

        #region ICloneable Member

        public object Clone()
        {
            // Shallow copy: every field is a value type, so the clone shares no state with the
            // original.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
