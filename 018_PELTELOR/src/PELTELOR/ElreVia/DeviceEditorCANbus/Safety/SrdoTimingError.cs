/*
 * Timing error for one SRDO, created by the CheckSRDO timing checks, which set Type to the rule
 * that failed. ErrorProviderText formats the message for that Type using the SRDO's values and the
 * bus cycle time divided by 1000. ErrorText gives the device name, the SRDO index and a general
 * timing message, and ErrorPosition targets the SRDO page.
 */
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCANbus.Errors;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
	public class SrdoTimingError : TimingError
	{
		private readonly long _lBusCycleTime;
		public SRDO SRDO { get; }

		public enum SrdoTimingErrorType
		{
			REFRESH_TIME_BUSCYCLE,
			SCT_BUSCYCLE,
			SCT_REFRESHTIME_MISMATCH,
			SRVT_SCT_MISMATCH
		}

		public SrdoTimingErrorType Type { get; set; }

		public SrdoTimingError(SRDO srdo, long lBusCycleTime)
			: base(TimingErrorType.Srdo, srdo.DeviceGuid, null)
		{
			_lBusCycleTime = lBusCycleTime;
			SRDO = srdo;
		}

		public override string ErrorProviderText
		{
			get
			{
				StringBuilder result = new StringBuilder();

				switch (Type)
				{
					case SrdoTimingErrorType.REFRESH_TIME_BUSCYCLE:
						// This is integer division, so a cycle of 2500 is shown as 2.
						result.AppendFormat(Strings.ErrorRefreshTimeBusCycle, SRDO.RefreshTime, _lBusCycleTime / 1000);
						break;
					case SrdoTimingErrorType.SCT_BUSCYCLE:
						// Division happens before doubling, so a cycle of 2500 shows 4 even though
						// CheckSCT compared against 5000.
						result.AppendFormat(Strings.ErrorSCTBusCycle, SRDO.SCT, _lBusCycleTime / 1000 * 2);
						break;
					case SrdoTimingErrorType.SCT_REFRESHTIME_MISMATCH:
						result.AppendFormat(Strings.ErrorSCTRefreshTimeMismatch, SRDO.SCT, SRDO.RefreshTime);
						break;
					case SrdoTimingErrorType.SRVT_SCT_MISMATCH:
						result.AppendFormat(Strings.ErrorSRVTSCTMismatch, SRDO.SRVT, SRDO.SCT);
						break;
				}

				return result.ToString();
			}
		}

		public override string ErrorText
		{
			get
			{
				StringBuilder result = new StringBuilder();
				IMetaObjectStub devStub = APEnvironment.ObjectMgr
					.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, SRDO.DeviceGuid);
				result.Append(devStub.Name);
				result.AppendFormat(", SRDO 16#{0}", SRDO.CommObjectIndex.ToString("X"));
				result.Append(" : ");
				result.Append(Strings.Error_SRDOTimingError);

				return result.ToString();
			}
		}

		public override long ErrorPosition => PosidSafetySrdopage + ((long) SRDO.CommObjectIndex << 8);
	}
}
