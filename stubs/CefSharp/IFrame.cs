// Stands in for CefSharp's IFrame.
using System.Threading.Tasks;

namespace CefSharp
{
	public interface IFrame
	{
		IRequest CreateRequest(bool initializePostData);

		void LoadRequest(IRequest request);

		Task<JavascriptResponse> EvaluateScriptAsync(string script);
	}
}
