// Stands in for the host framework's IWinFormWrapperProxy.
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public interface IWinFormWrapperProxy
	{
		IWinFormWrapper FrameForm { get; }
	}
}
