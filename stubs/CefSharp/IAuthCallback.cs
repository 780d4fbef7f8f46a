// Stands in for CefSharp's IAuthCallback.
namespace CefSharp
{
	public interface IAuthCallback
	{
		void Continue(string username, string password);
	}
}
