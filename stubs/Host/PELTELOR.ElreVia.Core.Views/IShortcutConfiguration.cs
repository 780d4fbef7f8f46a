// Stands in for the host framework's IShortcutConfiguration.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IShortcutConfiguration : IArchivable
	{
	}
}
