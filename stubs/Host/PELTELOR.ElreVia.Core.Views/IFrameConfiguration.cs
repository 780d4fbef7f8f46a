// Stands in for the host framework's IFrameConfiguration: the frame's menu, toolbar and shortcut settings.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IFrameConfiguration
	{
		IMenuConfiguration LoadMenuConfiguration(string stPath, IArchiveReporter reporter);

		IToolbarConfiguration LoadToolbarConfiguration(string stPath, IArchiveReporter reporter);

		IShortcutConfiguration LoadShortcutConfiguration(string stPath, IArchiveReporter reporter);
	}
}
