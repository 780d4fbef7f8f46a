/*
 * Error entry for a device whose stored SRDO CRC does not match. Its text is the device name from
 * the primary project followed by the CRC-mismatch message, its severity is Error, and its
 * position is the safety CRC page.
 */
using System.Text;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCANbus.Errors;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
	public class CrcError : CanErrors
	{
		public CrcError(System.Guid deviceguid)
			: base(CanErrorType.SrdoCrcError, deviceguid, null) { }

		public override string ErrorText
		{
			get
			{
				StringBuilder result = new StringBuilder();
				IMetaObjectStub devStub = APEnvironment.ObjectMgr
					.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, ObjectGuid);

				result.Append(devStub.Name);
				result.Append(" : ");
				result.Append(Strings.ErrorDeviceCRCMismatch);

				return result.ToString();
			}
		}

		internal override Severity Severity => Severity.Error;

		public override long ErrorPosition => PosidSafetyCrcpage;
	}
}
