/*
 * Error entry for an SRDO COB-ID that is outside the allowed range or used by other SRDOs.
 * CheckSRDO.CheckCOBID creates it, sets Type and fills ConflictedSRDOs. ErrorProviderText gives
 * the message with the COB-ID in 16# hex. ErrorText adds the device names and SRDO indices of this
 * SRDO and of each conflicting one, putting the message first for duplicates and last for range
 * errors.
 */
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCANbus.Errors;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
	public class SrdoCobidError : CanErrors
	{
		public enum SrdoCobidErrorType
		{
			DUPLICATE_COBID,
			INVALID_COBID
		}

		public SrdoCobidErrorType Type { get; set; }
		
		private readonly SRDO _srdo;

		public List<SRDO> ConflictedSRDOs { get; set; } = new List<SRDO>();

		internal SrdoCobidError(SRDO srdo)
			: base(CanErrorType.Cobid, srdo.DeviceGuid) => _srdo = srdo;

		public uint COBID => _srdo.COBID1;

		/// <summary>
		/// CommObjectIndex is shifted left by eight bits; e.g. index 3 adds 768 to the SRDO page
		/// position.
		/// </summary>
		public override long ErrorPosition
			=> PosidSafetySrdopage + ((long) _srdo.CommObjectIndex << 8);

		public override string ErrorProviderText
		{
			get
			{
				StringBuilder result = new StringBuilder();
				switch (Type)
				{
					case SrdoCobidErrorType.DUPLICATE_COBID:
						result.AppendFormat(Strings.ErrorDoubleCobID, "16#" + COBID.ToString("X"));
						break;
					case SrdoCobidErrorType.INVALID_COBID:
						result.AppendFormat(Strings.ErrorSRDOCobIDOutsideRange, "16#" + COBID.ToString("X"));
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
					.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, _srdo.DeviceGuid);
				result.Append(devStub.Name);
				result.AppendFormat(" (SRDO 16#{0})", _srdo.CommObjectIndex.ToString("X"));

				// Each conflicting SRDO is appended after a comma as its device name and SRDO
				// index.
				foreach (SRDO srdo in ConflictedSRDOs)
				{
					result.Append(", ");
					devStub = APEnvironment.ObjectMgr
						.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, srdo.DeviceGuid);
					result.Append(devStub.Name);
					result.AppendFormat(" (SRDO 16#{0})", srdo.CommObjectIndex.ToString("X"));
				}

				// The collected name list is taken out and the builder is cleared so it can be
				// reused for the final message.
				string sDeviceName = result.ToString();
				result.Clear();

				switch (Type)
				{
					case SrdoCobidErrorType.DUPLICATE_COBID:
						result.Append(ErrorProviderText);
						result.Append(" : ");
						result.Append(sDeviceName);
						break;
					case SrdoCobidErrorType.INVALID_COBID:
						result.Append(sDeviceName);
						result.Append(": ");
						result.Append(ErrorProviderText);
						break;
				}

				return result.ToString();
			}
		}
	}
}
