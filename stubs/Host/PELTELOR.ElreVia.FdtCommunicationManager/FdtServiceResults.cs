// Stands in for the host framework's FDT service result. The callers name its values in three spellings; each spelling is the same value.
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public enum FdtServiceResults
	{
		Success,
		UnknownService,
		LicenseMissing,
		FdtIsBusy,
		FdtIsBlocked,
		FdtFault,
		FdtTimedOut,
		FdtSuccess = Success,
		FDT_SRVRES_SUCCESS = Success,
		FdtUnkownService = UnknownService,
		FDT_SRVRES_UNSUPPORTED = UnknownService,
		FdtNoLicense = LicenseMissing,
		FDT_SRVRES_NOLICENSE = LicenseMissing,
		FDT_SRVRES_BUSY = FdtIsBusy,
		FDT_SRVRES_ERROR = FdtFault
	}
}
