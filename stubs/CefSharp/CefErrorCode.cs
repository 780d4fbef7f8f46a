// Stands in for CefSharp's CefErrorCode.
namespace CefSharp
{
	public enum CefErrorCode
	{
		None = 0,
		CertInvalid = -207
	}
}
