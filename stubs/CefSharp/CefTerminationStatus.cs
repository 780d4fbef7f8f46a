// Stands in for CefSharp's CefTerminationStatus.
namespace CefSharp
{
	public enum CefTerminationStatus
	{
		AbnormalTermination,
		ProcessWasKilled,
		ProcessCrashed
	}
}
