/*
 * Validates a single SRDO. It checks the COB-ID range and parity and looks for clashes with other
 * SRDOs through the shared COBIDs table. It also checks CRC agreement, compares mapping pairs with
 * each other and optionally with an object dictionary, and checks refresh time, SCT and SRVT
 * against each other and BusCycleTime. Each check returns null when nothing is wrong, and disabled
 * SRDOs pass the COB-ID and timing checks. Otherwise it returns an error object for the first
 * problem found. COBIDs and BusCycleTime must be set before the checks that use them; when they
 * are null or zero, the duplicate and bus-cycle parts are skipped.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorCANbus.Errors;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
	public class CheckSRDO
	{
		private readonly SRDO _srdo;
		private readonly ObjectDictionary _od;

		/// <summary>
		/// Without an object dictionary, CheckMappings only compares the plain and inverse lengths.
		/// </summary>
		public CheckSRDO(SRDO srdo)
		{
			_srdo = srdo;
		}

		public CheckSRDO(SRDO srdo, ObjectDictionary od)
		{
			_srdo = srdo;
			_od = od;
		}

		public long BusCycleTime { get; set; }

		//cobids of all srdos (key) in all modules with there corresponding srdo (value)
		public SortedList<uint, List<SRDO>> COBIDs { get; set; }

		public SrdoCobidError CheckCOBID()
		{
			var result = new SrdoCobidError(_srdo);
			if (!_srdo.Enabled)
				return null;

			// Valid COB-IDs are odd values from 257 to 383; e.g. 258 fails as even and 385 as out
			// of range.
			if (_srdo.COBID1 < 257 ||
				_srdo.COBID1 > 383 ||
				(_srdo.COBID1 % 2) == 0)
			{
				result.Type = SrdoCobidError.SrdoCobidErrorType.INVALID_COBID;
				return result;
			}

			// Duplicate detection needs the COBIDs table; if it is null, only range and parity are
			// checked.
			if (COBIDs == null)
				return null;

			bool bErrorAdded = false;
			if (COBIDs.TryGetValue(_srdo.COBID1, out var list))
			{
				foreach (SRDO srdo in list)
				{
					if (!srdo.Enabled || srdo.COBID1 != _srdo.COBID1)
						continue;

					// Another enabled SRDO with the same COB-ID conflicts if it is on another
					// device, or on the same device with a different CommObjectIndex. The SRDO
					// itself, present in the list, is therefore not reported, and all conflicts
					// accumulate in one result.
					if ((srdo.DeviceGuid == _srdo.DeviceGuid && srdo.CommObjectIndex != _srdo.CommObjectIndex)
						|| srdo.DeviceGuid != _srdo.DeviceGuid)
					{
						result.Type = SrdoCobidError.SrdoCobidErrorType.DUPLICATE_COBID;
						result.ConflictedSRDOs.Add(srdo);
						bErrorAdded = true;
					}
				}
			}

			if (!bErrorAdded)
				return null;
			return result;
		}

		public bool CheckCRC()
		{
			// A mismatch still passes when IgnoreCRCMismatch is set.
			if (_srdo.CalcCRC() == _srdo.CRC)
				return true;

			if (_srdo.IgnoreCRCMismatch)
				return true;

			return false;
		}

		public SrdoMappingError CheckMappings()
		{
			// Returns an error for the first mapping whose plain or inverse object is missing,
			// whose two lengths differ, or whose plain length differs from the dictionary entry's
			// bit size. A missing dictionary entry is not an error.
			foreach (var mapping in _srdo.MappingList)
			{
				var error = new SrdoMappingError(_srdo, mapping);
				if (mapping.PlainObject == null || mapping.InverseObject == null)
					return error;
				PDOMapping plain = mapping.PlainObject;
				PDOMapping inverse = mapping.InverseObject;
				if (plain.uiLength != inverse.uiLength)
					return error;
				if (_od != null)
				{
					var odObject = _od.GetObject((int)mapping.PlainObject.uiIndex, (byte)mapping.PlainObject.usSubIndex);
					if (odObject != null && odObject.uiBitSize != plain.uiLength)
						return error;
				}
			}

			return null;
		}

		public TimingError CheckRefreshTime()
		{
			SrdoTimingError result = new SrdoTimingError(_srdo, BusCycleTime);
			if (!_srdo.Enabled)
				return null;

			if (_srdo.RefreshTime == 0 || _srdo.RefreshTime > 65535)
			{
				result.Type = SrdoTimingError.SrdoTimingErrorType.REFRESH_TIME_BUSCYCLE;
				return result;
			}

			if (_srdo.Direction == InformationDirection.RX && BusCycleTime != 0)
			{
				// RefreshTime is scaled by 1000 before comparing with BusCycleTime, and only for
				// RX SRDOs. E.g. refresh 10 gives 10000, which leaves remainder 2000 with a cycle
				// of 4000 and fails, but divides evenly by 5000 and passes.
				if (((_srdo.RefreshTime * 1000) % BusCycleTime) != 0)
				{
					result.Type = SrdoTimingError.SrdoTimingErrorType.REFRESH_TIME_BUSCYCLE;
					return result;
				}
			}

			return null;
		}

		public TimingError CheckSCT()
		{
			SrdoTimingError result = new SrdoTimingError(_srdo, BusCycleTime);
			if (!_srdo.Enabled)
				return null;

			if (_srdo.SCT == 0 || _srdo.SCT > 65535)
			{
				result.Type = SrdoTimingError.SrdoTimingErrorType.SCT_BUSCYCLE;
				return result;
			}

			// SCT must be strictly greater than the refresh time; equal values fail.
			if (_srdo.SCT <= _srdo.RefreshTime)
			{
				result.Type = SrdoTimingError.SrdoTimingErrorType.SCT_REFRESHTIME_MISMATCH;
				return result;
			}

			if (BusCycleTime != 0 && _srdo.Direction == InformationDirection.TX)
			{
				// For TX SRDOs, SCT scaled by 1000 must be at least twice the bus cycle; e.g. SCT
				// 3 with cycle 2000 gives 3000 < 4000 and fails.
				if (_srdo.SCT * 1000 < 2 * BusCycleTime)
				{
					result.Type = SrdoTimingError.SrdoTimingErrorType.SCT_BUSCYCLE;
					return result;
				}
			}

			return null;
		}

		public TimingError CheckSRVT()
		{
			SrdoTimingError result = new SrdoTimingError(_srdo, BusCycleTime);
			if (!_srdo.Enabled)
				return null;

			// SRVT must be between 1 and 255 and below SCT; zero, values over 255 and SRVT equal
			// to SCT all yield SRVT_SCT_MISMATCH.
			if (_srdo.SRVT == 0 || _srdo.SRVT > 255 || _srdo.SRVT >= _srdo.SCT)
			{
				result.Type = SrdoTimingError.SrdoTimingErrorType.SRVT_SCT_MISMATCH;
				return result;
			}

			return null;
		}
	}
}
