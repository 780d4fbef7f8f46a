/*
 * Classifies J1939 parameter groups by their type and PGN. It tells which PGs the communication
 * stack itself processes, and which are DM1 or DM2.
 */
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Extensions
{
    public static class ParameterGroupExtensions
    {
        /// <summary>
        /// returns true if the given PG is processed by the communication stack
        /// e.g. DM1 / DM2
        /// </summary>
        public static bool IsPgManagedByCommunicationStack(this ParameterGroup pg)
        {
            if (pg.Type == ParameterGroup.PGType.P2P && pg.uiPGN == 0xEE00)
            {
                return true;
            }

            if (IsDM1Message(pg))
            {
                return true;
            }

            if (IsDM2Message(pg))
            {
                return true;
            }

            if (pg.Type == ParameterGroup.PGType.P2P && pg.uiPGN == 0xE800)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only for a DB-type PG with PGN 0xFECA. The same PGN with another type returns
        /// false.
        /// </summary>
        public static bool IsDM1Message(this ParameterGroup pg)
        {
            if (pg.Type == ParameterGroup.PGType.DB && pg.uiPGN == 0xFECA)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only for a DB-type PG with PGN 0xFECB.
        /// </summary>
        public static bool IsDM2Message(this ParameterGroup pg)
        {
            if (pg.Type == ParameterGroup.PGType.DB && pg.uiPGN == 0xFECB)
            {
                return true;
            }

            return false;
        }
    }
}
