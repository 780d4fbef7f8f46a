/*
 * Error entry for an SRDO mapping whose plain or inverse object is missing or whose sizes
 * disagree, created by CheckSRDO.CheckMappings. Its text names the device, the SRDO index and the
 * mapped objects, and its position targets the individual mapping row.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCANbus.Errors;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
	public class SrdoMappingError : CanErrors
	{
		public enum SrdoMappingErrorType
		{
			InvalidMappingSize
		}

		private readonly SRDO _srdo;
		private readonly SRDOMapping _mapping;

		internal SrdoMappingError(SRDO srdo, SRDOMapping mapping)
			: base(CanErrorType.SrdoMappingError, srdo.DeviceGuid)
		{
			_srdo = srdo;
			_mapping = mapping;
		}

		/// <summary>
		/// E.g. CommObjectIndex 1 and mapping index 2 give (1 + 128) &lt;&lt; 8 = 33024, plus 3, so
		/// the page position plus 33027.
		/// </summary>
		public override long ErrorPosition => PosidSafetySrdopage + ((_srdo.CommObjectIndex + 128) << 8) + _mapping.SRDOMappingIndex + 1;

		public override string ErrorText
		{
			get
			{
				IMetaObjectStub myDevStub = APEnvironment.ObjectMgr
					.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, _srdo.DeviceGuid);

				// The null-conditional access leaves empty text for a missing object, so the
				// message still renders when one side is absent.
				var pdomappingtext = _mapping.PlainObject?.stName + " (" + _mapping.PlainObject?.DisplayString + @", " +
									 _mapping.InverseObject?.DisplayString + @")";
				return $@"{myDevStub.Name}, SRDO 16#{_srdo.CommObjectIndex:X} : {string.Format(Strings.ErrorInvalidMappingSize, pdomappingtext)}";
			}
		}
	}
}
