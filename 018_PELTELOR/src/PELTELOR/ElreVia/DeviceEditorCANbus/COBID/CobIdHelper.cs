using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.COBID
{
    /// <summary>
    /// COB-ID helpers. Bit 31 marks a PDO or EMCY entry as invalid (disabled); masks of 0x7FFF keep
    /// the low 15 bits for range checks.
    /// </summary>
    public static class CobIdHelper
    {
        #region Public Functions
        /// <summary>
        /// Calculates the COB-ID value with respect to the node ID.
        /// </summary>
        /// <param name="stValue">Expression for the COB-ID calculation.</param>
        /// <returns>The calculated COB-ID.</returns>
        public static uint CalcCobId(string stValue)
        {
            uint uiCobId;
            COBIDFormulaParser.CalculateCOBID(0, stValue, out uiCobId);
            return uiCobId;
        }

        /// <summary>
        /// Calculates the COB-ID value with respect to the node ID and writes result into pdo.pdoData.uiCobID.
        /// </summary>
        /// <param name="uiNodeId">Node ID value of the slave device.</param>
        /// <param name="pdo">PDO for which the calculation base on.</param>
        public static void CalcCobId(uint uiNodeId, PDO pdo)
        {
            try
            {
                uint uiCobId = 0;
                COBIDFormulaParser.CalculateCOBID(uiNodeId, pdo.stGenericCobID, out uiCobId);

                if ((uiCobId & (1 << 31)) != 0)
                {
                    if (pdo.Enabled)
                    {
                        uiCobId = uiCobId & ~(Convert.ToUInt32(1) << 31);
                    }
                }

                if (!pdo.Enabled)
                {
                    uiCobId = uiCobId | (Convert.ToUInt32(1) << 31);
                }

                pdo.pdodata.uiCobID = uiCobId;
            }
            catch
            { }
        }

        /// <summary>
        /// Returns a list that contains the COB-ID's of all existing PDO's.
        /// </summary>
        /// <param name="master">The parent master device.</param>
        /// <param name="bLoadEdsInfo"></param>
        /// <returns>The list of the COB-ID's.</returns>
        public static List<IPDO> GetAllPdoCobId(IDeviceObject master, bool bLoadEdsInfo)
        {
            List<IPDO> pdoList = new List<IPDO>();
            if (master == null)
                return pdoList;

            foreach (Guid guid in master.MetaObject.SubObjectGuids)
            {
                IDeviceObject device = DeviceObjectHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(master.MetaObject.ProjectHandle, guid));
                if (device != null)
                {
                    List<IPDO> pdoTempList;
                    if (device.DeviceIdentification.Type == CANConstants.REMOTE_DEVICE ||
                        device.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE)
                    {
                        pdoTempList = GetAllPdos(device, bLoadEdsInfo);
                    }
                    else
                    {
                        pdoTempList = GetAllPdoCobId(device, bLoadEdsInfo);
                    }
                    pdoList.AddRange(pdoTempList);
                }
            }
            return pdoList;
        }

        private static List<IPDO> GetAllPdos(IDeviceObject device, bool bLoadEdsInfo)
        {
            List<IPDO> pdoList = new List<IPDO>();
            // The second argument is the negation of bLoadEdsInfo.
            PDOManager pdoMgr = new PDOManager(device.MetaObject, !bLoadEdsInfo);
            pdoList.AddRange(pdoMgr.LoadPDOs(PDOType.TPDO));
            pdoList.AddRange(pdoMgr.LoadPDOs(PDOType.RPDO));
            return pdoList;
        }

        /// <summary>
        /// Checks if the new COB-ID is a NMT.
        /// </summary>
        /// <param name="cobId">The COB-ID value.</param>
        /// <returns>true if it is a NMT, false else.</returns>
        public static bool IsNmtCobId(uint cobId)
        {
            return ((cobId & 0x7FFF) == 0x0000);
        }

        /// <summary>
        /// Checks if the new COB-ID is a SDO TX.
        /// </summary>
        /// <param name="cobId">The COB-ID value.</param>
        /// <returns>true if it is a SDO TX, false else.</returns>
        public static bool IsTxSdoCobId(uint cobId)
        {
            uint uiCobId = cobId & 0x7FFF;
            return (uiCobId >= 0x581 && uiCobId <= 0x5FF);
        }

        /// <summary>
        /// Checks if the new COB-ID is a SDO RX.
        /// </summary>
        /// <param name="cobId">The COB-ID value.</param>
        /// <returns>true if it is a SDO RX, false else.</returns>
        public static bool IsRxSdoCobId(uint cobId)
        {
            uint uiCobId = cobId & 0x7FFF;
            return (uiCobId >= 0x601 && uiCobId <= 0x67F);
        }

        /// <summary>
        /// Checks if the new COB-ID is a Error Control.
        /// </summary>
        /// <param name="cobId">The COB-ID value.</param>
        /// <returns>true if it is a Error Control, false else.</returns>
        public static bool IsErrorControlCobId(uint cobId)
        {
            uint uiCobId = cobId & 0x7FFF;
            return (uiCobId >= 0x701 && uiCobId <= 0x77F);
        }

        /// <summary>
        /// Checks if the new COB-ID is a reserved.
        /// </summary>
        /// <param name="cobId">The COB-ID value.</param>
        /// <returns>true if it is a reserved, false else.</returns>
        private static bool IsReservedCobId(uint cobId)
        {
            // Reserved ranges; 0x101..0x180 also takes in 0x180, which is not a default node-based
            // TPDO ID.
            uint uiCobId = cobId & 0x7FFF;
            if ((uiCobId >= 0x001 && uiCobId <= 0x07F) ||
                (uiCobId >= 0x101 && uiCobId <= 0x180) ||
                (uiCobId >= 0x6E0 && uiCobId <= 0x6FF) ||
                (uiCobId >= 0x780 && uiCobId <= 0x7FF))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the new COB-Id is a NMT, SDO or HeartBeat ID.
        /// </summary>
        /// <param name="uiCobId">The new COB-ID.</param>
        /// <returns>True if it is a restricted ID otherwise false.</returns>
        public static bool IsRestrictedCobId(uint uiCobId)
        {
            uint uiCobIdTemp = uiCobId & 0x7FFF;
            return IsNmtCobId(uiCobIdTemp) ||
                   IsTxSdoCobId(uiCobIdTemp) ||
                   IsRxSdoCobId(uiCobIdTemp) ||
                   IsErrorControlCobId(uiCobIdTemp) ||
                   IsReservedCobId(uiCobIdTemp);
        }

        /// <summary>
        /// Checks whether the COB-ID exceeds the range of a standard (11-bit) CAN id
        /// </summary>
        /// <param name="cobId">The COB-ID to check</param>
        /// <returns></returns>
        public static bool IsExtendendCobId(uint cobId)
        {
            // Bits above 14 are ignored, so a 29-bit ID with low bits within 0x7FF is not flagged.
            return ((cobId & 0x7FFF) > 0x7ff);
        }

        /// <summary>
        /// Checks the new COB-ID.
        /// </summary>
        /// <param name="uiCobId">The new COB-ID.</param>
        /// <returns>true if is a valid COB-ID value, false else.</returns>
        public static bool CheckPdoCobId(uint uiCobId)
        {
            uint uiPDOSpecNr = (uiCobId >> 7) & 15;
            uint uiCobIdTemp = uiCobId & 0X7FFF;

            if (CobIdHelper.IsExtendendCobId(uiCobId) ||
                ((uiPDOSpecNr < 0x003 || uiPDOSpecNr > 0x00A) &&
                 (uiCobIdTemp < 0x681 || uiCobIdTemp > 0x6DF)))
            {
                return false;
            }

            return true;


        }
        /// <summary>
        /// Returns false in check mode when the stored ID differs from the computed one, ignoring
        /// bit 31; outside check mode it writes the hex value only on change. Any exception yields
        /// false with uiCobId 0.
        /// </summary>
        internal static bool CalcCobId(bool bCheckOnly,
                                       string stText,
                                       IParameter param,
                                       string stSubElement,
                                       Tristate state,
                                       uint uiNodeId,
                                       out uint uiCobId)
        {
            IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.KeepFormat);

            try
            {
                uint uiValue;
                COBIDFormulaParser.CalculateCOBID(uiNodeId, stText, out uiValue);

                // on clears and off sets bit 31; tristate keeps the formula's own bit.
                if (state == Tristate.off)
                    uiValue = uiValue | (Convert.ToUInt32(1) << 31);

                if (state == Tristate.on)
                    uiValue = uiValue & ~(Convert.ToUInt32(1) << 31);

                string stExist = param.SubElements[stSubElement].Value;
                IConverterFromIEC convFromIec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                TypeClass typeClass;
                object obj;
                uint uiValueExist = 0;
                try
                {
                    convFromIec.GetInteger(stExist, out obj, out typeClass);
                    uiValueExist = System.Convert.ToUInt32(obj);
                }
                catch
                {
                }
                // For tristate the stored bit 31 overrides: set if stored set, cleared if stored
                // clear; an explicit on/off state is kept.
                if (state == Tristate.tristate)
                    uiValue = (uiValue & 0x7fffffff) | (uiValueExist & 0x80000000);

                String stHex = converter.GetInteger(uiValue, TypeClass.UDInt);
                uiCobId = uiValue;
                if (param.HasSubElements)
                {
                    if (bCheckOnly)
                    {
                        if ((uiValueExist & 0x7fffffff) != (uiValue & 0x7fffffff))
                            return false;
                    }
                    else
                    {
                        if (uiValueExist != uiCobId)
                            param.SubElements[stSubElement].Value = stHex;
                    }
                }
                return true;
            }
            catch
            {
                uiCobId = 0;
                return false;
            }
        }

        /// <summary>
        /// In check mode true means a mismatch was found; in change mode the result is always
        /// false.
        /// </summary>
        public static bool CheckAndChangeCobIds(uint uiNodeId, bool bCheckOnly,
                                                bool bEmergencyEnabled, IConnector con)
        {
            if (con == null)
                return false;
            uint uiCobId;

            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
            {
                IParameter CanEmergencyParam = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
                if (CanEmergencyParam != null)
                {
                    Tristate active = Tristate.off;
                    if (bEmergencyEnabled)
                        active = Tristate.on;

                    if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERICEMCYCOBID))
                    {
                        string st = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID).Value;
                        st = st.Replace("'", "");

                        if ((!string.IsNullOrEmpty(st) &&
                            !CalcCobId(bCheckOnly, st, CanEmergencyParam, CANConstants.CAN_EMERGENCY_EMCYCOBID, active, uiNodeId, out uiCobId)) && bCheckOnly)
                        {
                            return true;
                        }
                    }
                }
            }

            // check the transmit/receive parameters
            for (int n = 0; n < 2; ++n)
            {
                int iCount = 0;
                long lStart;
                long lEnd;
                int iNoToCheck = 0;
                if (n == 0)
                {   // RPDO
                    if (con.HostParameterSet.Contains(CANConstants.CAN_PDORECEIVE_NUMBER_SUPPORTED))
                    {
                        int.TryParse(con.HostParameterSet.GetParameter(CANConstants.CAN_PDORECEIVE_NUMBER_SUPPORTED).Value, out iCount);
                    }

                    lStart = CANConstants.CAN_PDORECEIVE_START_ADDRESS;
                    // Both directions step with the receive increment over 512 slots; the end is
                    // inclusive.
                    lEnd = lStart + 511 * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;
                }
                else
                {   // TPDO
                    if (con.HostParameterSet.Contains(CANConstants.CAN_PDOTRANSMIT_NUMBER_SUPPORTED))
                    {
                        int.TryParse(con.HostParameterSet.GetParameter(CANConstants.CAN_PDOTRANSMIT_NUMBER_SUPPORTED).Value, out iCount);
                    }

                    lStart = CANConstants.CAN_PDOTRANSMIT_START_ADDRESS;
                    lEnd = lStart + 511 * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;
                }

                // A missing or unparsable supported count scans all 512 slots.
                if (iCount == 0)
                {
                    iCount = 512;
                }

                for (long lID = lStart; lID <= lEnd; lID += CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO)
                {
                    if (con.HostParameterSet.Contains(lID))
                    {
                        if (con.HostParameterSet.Contains(lID + 1))
                        {
                            string stExprese = con.HostParameterSet.GetParameter(lID + 1).Value;
                            stExprese = stExprese.Replace("'", "");//Remove the quotation.
                            IParameter param = con.HostParameterSet.GetParameter(lID);
                            if (param != null)
                            {
                                if (!CalcCobId(bCheckOnly, stExprese, param, CANConstants.CAN_PARAMETER_PDO_COBID, Tristate.tristate, uiNodeId, out uiCobId))
                                {
                                    if (bCheckOnly)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                        // Slots are counted whenever the communication parameter exists, even with
                        // no formula at lID+1, so the loop can stop before the supported number of
                        // formulas are seen.
                        ++iNoToCheck;
                    }
                    if (iNoToCheck >= iCount)
                        break;
                }
            }

            // CHECK THE SAFETY
            IConnector conSafetyRemoteDevice = CANHelper.GetSafetyRemoteDeviceConnector(con.GetDeviceObject());
            if (conSafetyRemoteDevice != null &&
                SafetyCOBIDHelper.CheckAndChangeCobIds(bCheckOnly, conSafetyRemoteDevice) &&
                bCheckOnly)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the emergency enable flag from the device; a missing or unparsable value counts as
        /// disabled.
        /// </summary>
        public static bool CheckAndChangeCobIds(uint uiNodeId, bool bCheckOnly,
                                                IConnector con)
        {
            bool bEmergencyEnabled = false;
            if (con == null)
                return false;

            if (con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
            {
                IParameter CanEmergencyParam = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
                if (CanEmergencyParam != null)
                {
                    string stExistingEmergency = CanEmergencyParam.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value;
                    if (!string.IsNullOrEmpty(stExistingEmergency))
                    {
                        Boolean.TryParse(stExistingEmergency, out bEmergencyEnabled);
                    }
                }
            }

            return CheckAndChangeCobIds(uiNodeId, bCheckOnly, bEmergencyEnabled, con);
        }
        #endregion
    }
}
