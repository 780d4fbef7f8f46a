// Stands in for the host framework's IVersionSelectionControlProvider.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	public interface IVersionSelectionControlProvider
	{
		string ProviderName { get; }

		Control GetControl();
	}
}
