/*
 * Static hooks that keep the SRDO data of a CANopen safety device consistent: building the SDOs
 * that download it, sanitising and storing it when the device is added or updated, and sizing
 * library parameters before a compile. GenerateSDOs compares the configured SRDOs with those in
 * the device's EDS object dictionary. It decides which SRDOs need their communication objects
 * written and which need only their checksum, then ends with a configuration-valid write. The add
 * and update handlers share one pattern. They collect the SRDO COB-IDs under the device's CANopen
 * manager, fix timings against the bus task cycle and repair COB-ID conflicts of enabled SRDOs.
 * They then save each SRDO to the connector with the node ID, and store the count of SRDOs whose
 * communication settings are downloaded.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.DeviceEditorCANbus.Errors;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorCANbus.CommunicationSettings;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    /// <summary>
    /// Event handling for the CANopenSafetyMaster
    /// </summary>
    public static class CANopenSafetyEvents
    {
        /// <summary>
        /// Returns SDOs in write order: all communication SDOs, then checksum writes, then the
        /// configuration-valid write. Each group is sorted by communication object index. The
        /// result is empty when no configured SRDO is enabled.
        /// </summary>
        public static List<ODObject> GenerateSDOs(ImplicitSDOFactory factory, IConnector con)
        {
            IConverterToIEC3 convertIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal) as IConverterToIEC3;
            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

			bool bUpdateSDOsFully = true;
			// See if the UpdateFlag is there
			IParameter pUpdate = con.HostParameterSet.GetParameter(0L);
			if (pUpdate != null)
			{
				bUpdateSDOsFully = converterFromIEC.GetBoolean(pUpdate.Value);
			}

			List<ODObject> lReturn = new List<ODObject>();

            // Generate SDOs, if the SRDOs are enabled
            SortedList<UInt32, SRDO> lConfigSRDOs = SRDOHelper.GetSortedSRDOList(SRDOHelper.LoadFromConfig(con));

			bool bEnabled = false;
			foreach (SRDO srdo in lConfigSRDOs.Values)
			{
				if (srdo.Enabled)
				{
					bEnabled = true;
					break;
				}
			}

			if (!bEnabled)
			{
				return lReturn;
			}

			IMetaObject metaObject = con.GetDeviceObject().MetaObject;
			EDSFileHelper eh = new EDSFileHelper(metaObject);

			SortedList<UInt32, SRDO> lODSRDOs = new SortedList<uint, SRDO>();

			// Without an EDS file there is nothing to compare against, so lODSRDOs stays empty and
			// the full path is forced.
			if (eh.EDSFile == null)
			{
				// The Device was just added to the project, therefore all SRDOs have to be downloaded.
				bUpdateSDOsFully = true;
			}
			else
			{
				ObjectDictionary od = eh.CreateObjectDirectory();
				lODSRDOs = SRDOHelper.GetSortedSRDOList(SRDOHelper.LoadFromOD(metaObject.ObjectGuid, od));
			}

			SortedList<uint, SRDO> lCommDownload = new SortedList<uint, SRDO>();
			SortedList<uint, SRDO> lCRCDownload = new SortedList<uint, SRDO>();

			if (bUpdateSDOsFully)
			{
				// The CRCs have to be downloaded in full
				foreach (SRDO srdo in lConfigSRDOs.Values)
				{
					// CommObjectIndex is unique as a key of lConfigSRDOs, so these Add calls
					// cannot hit a duplicate key.
					lCommDownload.Add(srdo.CommObjectIndex, srdo);
					lCRCDownload.Add(srdo.CommObjectIndex, srdo);
				}
			}
			else
			{
				foreach (SRDO srdo in lConfigSRDOs.Values)
				{
					// When Equals reports a difference, both settings and checksum are written.
					// When it reports equality, only a differing CRC causes a checksum write;
					// otherwise nothing is written for this SRDO.
					if (lODSRDOs.TryGetValue(srdo.CommObjectIndex, out SRDO odsrdo))
					{
						// The SRDO is contained in the OD
						if (!odsrdo.Equals(srdo))
						{
							lCommDownload.Add(srdo.CommObjectIndex, srdo);
							lCRCDownload.Add(srdo.CommObjectIndex, srdo);
						}
						else
						{
							if (odsrdo.CRC != srdo.CRC)
							{
								// We need to download the CRCs because there are some CRCs that mismatch ignorely
								lCRCDownload.Add(srdo.CommObjectIndex, srdo);
							}
						}
					}
					else
					{
						// The SRDO has been added, we need to download the SDOs as well
						lCommDownload.Add(srdo.CommObjectIndex, srdo);
						lCRCDownload.Add(srdo.CommObjectIndex, srdo);
					}
				}
			}

			foreach (SRDO srdo in lODSRDOs.Values)
			{
				// Keys reached here are never in lConfigSRDOs, so none of these Add calls can
				// collide. Such SRDOs get a checksum write but no communication SDOs.
				if (srdo.Enabled && !lConfigSRDOs.ContainsKey(srdo.CommObjectIndex))
				{
					// SRDO was Disabled, therefore we have to download the CRCs and clear the enabled bit BEFORE setting the other parameters
					srdo.Enabled = false;
					lConfigSRDOs.Add(srdo.CommObjectIndex, srdo);
					lCRCDownload.Add(srdo.CommObjectIndex, srdo);
				}
			}
			foreach (SRDO srdo in lCommDownload.Values)
			{
				lReturn.AddRange(SRDOHelper.GetSRDOConfigSDOs(factory, srdo));
			}
			foreach (SRDO srdo in lCRCDownload.Values)
			{
				// Checksums go to subindices of 0x13FF numbered by the offset above 0x1300.
				// CommObjectIndex 0x1301 gives subindex 1 and the name Write SRDO1 Checksum.
				ODObject SRDOChecksum = factory.CreateImplicitSDO(0x13FF, (UInt16)(srdo.CommObjectIndex - 0x1300));
				SRDOChecksum.uiBitSize = 16u;
				SRDOChecksum.sName = "Write SRDO{0} Checksum";
				SRDOChecksum.sName = String.Format(SRDOChecksum.sName, srdo.CommObjectIndex - 0x1300);
				// The null-conditional leaves sValue null when the language model did not return
				// an IConverterToIEC3.
				SRDOChecksum.sValue = convertIEC?.GetInteger(srdo.CRC, TypeClass.UInt);
				lReturn.Add(SRDOChecksum);
			}

			// Added after every SRDO and checksum write, so it is the last entry of the returned
			// list.
			ODObject SRDOConfigValid = factory.CreateImplicitSDO(0x13FE, (UInt16)0);
			SRDOConfigValid.uiBitSize = 8u;
			SRDOConfigValid.sName = "Set Configuration Valid";
			SRDOConfigValid.sValue = "16#A5";
			lReturn.Add(SRDOConfigValid);

			return lReturn;
        }

        /// <summary>
        /// Method to be called when a DO is added to the CMCBus
        /// </summary>
        /// <param name="metaObject">The added DO</param>
        public static void OnSafetyDeviceAdded(IMetaObject metaObject)
        {
            IDeviceObject deviceObject = DeviceObjectHelper.GetDeviceObject(metaObject);
            uint nodeID = CANConfigurationManager.GetNodeID(deviceObject);

            IConnector conn = CANHelper.GetSafetyRemoteDeviceConnector(deviceObject);

            EDSFileHelper tmpEDS = new EDSFileHelper(metaObject);
            ObjectDictionary od = tmpEDS.CreateObjectDirectory();
            // The new device's SRDOs are read from its EDS rather than the connector, so the
            // values saved below start from the EDS contents.
            List<SRDO> lNewSRDOs = SRDOHelper.LoadFromOD(metaObject.ObjectGuid, od);

            SortedList<Guid, List<SRDO>> lAllSRDOs = SRDOHelper.GetAllSRDOs(CANHelper.GetCanOpenManagerDevice(deviceObject));
            // The new SRDOs replace any entry for this device before the COB-ID index is built.
            // That way the conflict check sees them alongside the other SRDOs returned for the
            // manager.
            lAllSRDOs[metaObject.ObjectGuid] = lNewSRDOs;
            SortedList<UInt32, List<SRDO>> lAllSRDOCobIDs = SRDOHelper.GetAllSRDOCobIDs(lAllSRDOs);

            Int64 nCycleTime = CANHelper.GetBusTaskCycleTime(deviceObject);
            uint nTxSRDOs = 0;

			foreach (SRDO srdo in lNewSRDOs)
            {
                if (srdo.Enabled)
                {
					// Sanitize timings (Cycle Time, Timeout)
					srdo.FixTimingErrors(nCycleTime);

					// Recalculate COBIDs
					var cobIDCRC = new CheckSRDO(srdo) { COBIDs = lAllSRDOCobIDs }.CheckCOBID();
					// Only a non-null result from CheckCOBID leads to COB-IDs being reassigned
					// against the shared map.
					if (cobIDCRC != null)
					{
						srdo.FixCOBIDErrors(lAllSRDOCobIDs);
					}
                }

                // Counts every SRDO with DownloadComSettings set, enabled or not; the total is
                // later stored as a byte.
                if (srdo.DownloadComSettings)
                {
                    nTxSRDOs++;
                }

				// The cast keeps only the low 8 bits of the node ID.
				srdo.NodeID = (byte)nodeID;

                // Recalculate the CRC
                srdo.CRC = srdo.CalcCRC();

                // The CRC is computed after the timing, COB-ID and node ID changes above, so the
                // saved checksum covers the final values.
                srdo.SaveToConfig(conn);
			}

            SRDOHelper.SetConfigSRDOCount(conn, (byte)nTxSRDOs);
        }

        /// <summary>
        /// Method to be called when a DoDevice Updates
        /// </summary>
        /// <param name="metaObject">The updated DO</param>
        public static void OnSafetyDeviceUpdated(IMetaObject metaObject)
        {
            IDeviceObject deviceObject = DeviceObjectHelper.GetDeviceObject(metaObject);
            IConnector conn = CANHelper.GetSafetyRemoteDeviceConnector(deviceObject);
            uint nodeID = CANConfigurationManager.GetNodeID(deviceObject);

            SortedList<UInt32, List<SRDO>> lAllSRDOCobIDs = SRDOHelper.GetAllSRDOCobIDs(SRDOHelper.GetAllSRDOs(CANHelper.GetCanOpenManagerDevice(deviceObject)));

            Int64 nCycleTime = CANHelper.GetBusTaskCycleTime(deviceObject);
            uint nTxSRDOs = 0;

            // Works on the stored configuration rather than the EDS. Unlike the add handler, it
            // leaves each CRC as stored, so the CRC page compares that value with the one computed
            // after the changes made here.
            List<SRDO> lSRDOs = SRDOHelper.LoadFromConfig(conn);
            foreach (SRDO srdo in lSRDOs)
            {
                if (srdo.Enabled)
                {
					// Sanitize timings (Cycle Time, Timeout)
					srdo.FixTimingErrors(nCycleTime);
                    
					// Recalculate COBIDs
					var cobIDCRC = new CheckSRDO(srdo) { COBIDs = lAllSRDOCobIDs }.CheckCOBID();
					if (cobIDCRC != null)
					{
						srdo.FixCOBIDErrors(lAllSRDOCobIDs);
					}
				}

                if (srdo.DownloadComSettings)
                {
                    nTxSRDOs++;
                }

                srdo.NodeID = (byte)nodeID;
                srdo.SaveToConfig(conn);
            }

            SRDOHelper.SetConfigSRDOCount(conn, (byte)nTxSRDOs);
        }

		public static void BeforeCompile(ICollection<Guid> lCANopenManager, int ProjectHandle, Guid Application)
		{
			// Keeps the highest Tx and Rx SRDO counts of any single manager, each taken on its
			// own. Managers with Tx 2/Rx 5 and Tx 4/Rx 1 give Tx 4/Rx 5. An empty collection
			// leaves both at zero.
			SRDOStatistic StatisticHighest = default(SRDOStatistic);
			StatisticHighest.TxSRDOCount = 0;
			StatisticHighest.RxSRDOCount = 0;

			foreach (Guid deviceManager in lCANopenManager)
			{
				SRDOStatistic StatisticThisDevice = SRDOHelper.GetSRDOStatistics(ProjectHandle, deviceManager);

				StatisticHighest.TxSRDOCount = Math.Max(StatisticHighest.TxSRDOCount, StatisticThisDevice.TxSRDOCount);
				StatisticHighest.RxSRDOCount = Math.Max(StatisticHighest.RxSRDOCount, StatisticThisDevice.RxSRDOCount);
			}

			CompileHelper.SetLibraryParameters(StatisticHighest, ProjectHandle, Application);
		}
	}
}
