// Stands in for the host framework's IFrame.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IFrame
	{
		Form Form { get; }
	}
}
