// Stands in for CefSharp's ISelectClientCertificateCallback.
namespace CefSharp
{
	public interface ISelectClientCertificateCallback
	{
	}
}
