// Stands in for the host framework's ISecurityScreenTab: one tab of the security screen.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Security
{
	public interface ISecurityScreenTab
	{
		Control TabControl { get; }

		string TabName { get; }

		void Notify(SecurityScreenNotification notification);
	}
}
