/*
 * Describes a J1939 parameter group: its number, held in a PGN object, plus name, description,
 * length, priority and signal list. Datapage and Type are derived from that number, and
 * _databaseId ties the object to a stored row.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    [Serializable]
    public class ParameterGroup
    {
        /// <summary>
        /// BROADCAST and P2P are the only distinct values; the other members are aliases, so
        /// Enum.ToString on a value may return any name that shares it.
        /// </summary>
        public enum PGType
        {
            BROADCAST = 0,
            P2P = 1,
            Broadcast = BROADCAST,
            DB = BROADCAST,
            PDU1 = P2P
        }
        protected PGN _PGN = new PGN();

        public virtual uint uiPGN
        { 
            get
            {
                return _PGN.uiPgn;
            }
            set
            {
                _PGN.uiPgn = value;
            }
        }
        public virtual string sName { get; set; } = string.Empty;
        public virtual string sDescription { get; set; } = string.Empty;

        public virtual ushort usLength { get; set; }
        public virtual byte byPriority { get; set; }
        public byte Datapage
        {
            get
            {
                // Takes bit 16 of the PGN; for example, 0x1FEF1 shifted right by 16 is 1, and
                // masked with 1 gives data page 1.
                return (byte)((this.uiPGN >> 16) & 0x01);
            }
        }

        /// <summary>
        /// Row id of the group, which the SQLite signal access code binds when it looks up the
        /// group's signals.
        /// </summary>
        internal long _databaseId;

        public ParameterGroup()
        {
        }
  
        public virtual List<Signal> SignalList { get; set; }

        public PGType Type
        {
            get
            {
                // A PDU format of 239 or lower counts as peer-to-peer, and 240 or higher as
                // broadcast; 0xEF gives P2P and 0xF0 gives BROADCAST.
                if (_PGN.PDUFormat <= 239)
                {
                    return PGType.P2P;
                }
                else
                {
                    return PGType.BROADCAST;
                }
            }
        }        
    }
}
