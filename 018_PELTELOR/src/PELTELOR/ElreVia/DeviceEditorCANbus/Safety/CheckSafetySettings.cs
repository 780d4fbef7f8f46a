/*
 * Runs the CheckSRDO checks over all SRDOs under a master device, device by device, and collects
 * the results in four error lists. CheckErrors replaces the lists on each call. It builds the
 * COB-ID table of all SRDOs and reads the bus task cycle time once, then loads each device's
 * object dictionary from its EDS before checking that device's SRDOs.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorCANbus.Errors;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
	public class CheckSafetySettings
	{
		public List<CrcError> CRCErrors { get; private set; } = new List<CrcError>();
		public List<SrdoCobidError> COBIDErrors { get; private set; } = new List<SrdoCobidError>();
		public List<SrdoMappingError> MappingErrors { get; private set; } = new List<SrdoMappingError>();
	    public List<TimingError> TimingErrors { get; private set; } = new List<TimingError>();

		/// <summary>
		/// COB-IDs already reported during the current run. Two SRDOs sharing a COB-ID would each
		/// report the duplicate, but only the first error is kept.
		/// </summary>
		private HashSet<uint> _hsCOBIDs;

		public void CheckErrors(IDeviceObject masterdevice)
		{
			// Fresh lists on every call, so results from an earlier run never carry over.
			CRCErrors = new List<CrcError>();
			COBIDErrors = new List<SrdoCobidError>();
			TimingErrors = new List<TimingError>();
            MappingErrors = new List<SrdoMappingError>();
			_hsCOBIDs = new HashSet<uint>();

			var allSRDOs = SRDOHelper.GetAllSRDOs(masterdevice);
			var lAllSRDOs = SRDOHelper.GetAllSRDOCobIDs(allSRDOs);
			long lBusCycleTime = CANHelper.GetBusTaskCycleTime(masterdevice);

			foreach (var item in allSRDOs)
			{
				var deviceobject = APEnvironment.ObjectMgr
					.GetObjectToRead(masterdevice.MetaObject.ProjectHandle, item.Key);
				var eds = new EDSFileHelper(deviceobject);
				var od = eds.CreateObjectDirectory();
				CheckSrdosOfDevice(lAllSRDOs, lBusCycleTime, item.Value, od);
			}
		}

		private void CheckSrdosOfDevice(
			SortedList<uint, List<SRDO>> lAllSRDOs,
			long lBusCycleTime, List<SRDO> srdoList, ObjectDictionary od)
		{
			// Local to one device's pass, so each device gets at most one CrcError; after the
			// first failure CheckCRC is no longer called for that device.
			bool crcErrorAdded = false;
			foreach (var srdo in srdoList)
			{
				var check = new CheckSRDO(srdo, od)
				{
					BusCycleTime = lBusCycleTime,
					COBIDs = lAllSRDOs
				};

				var cobidError = check.CheckCOBID();
				if (cobidError != null && !_hsCOBIDs.Contains(cobidError.COBID))
				{
					COBIDErrors.Add(cobidError);
					_hsCOBIDs.Add(cobidError.COBID);
				}

				if (!crcErrorAdded && !check.CheckCRC())
				{
					crcErrorAdded = true;
					CRCErrors.Add(new CrcError(srdo.DeviceGuid));
				}

				var mappingError = check.CheckMappings();
				if (mappingError != null)
					MappingErrors.Add(mappingError);

				// Timing checks run in the order refresh time, SCT, SRVT, and only the first
				// failing one is recorded per SRDO.
				var timingError = check.CheckRefreshTime();
                if (timingError != null)
                    TimingErrors.Add(timingError);
                else
                {
                    timingError = check.CheckSCT();
                    if (timingError != null)
                        TimingErrors.Add(timingError);
                    else
                    {
                        timingError = check.CheckSRVT();
                        if (timingError != null)
                            TimingErrors.Add(timingError);
                    }
                }
			}
		}
	}
}
