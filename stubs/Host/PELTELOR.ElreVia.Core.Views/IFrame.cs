// Stands in for the host framework's IFrame.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IFrame
	{
		Form Form { get; }

		IMessageService MessageService { get; }
	}
}
