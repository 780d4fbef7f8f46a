// Stands in for CefSharp's IPopupFeatures.
namespace CefSharp
{
	public interface IPopupFeatures
	{
	}
}
