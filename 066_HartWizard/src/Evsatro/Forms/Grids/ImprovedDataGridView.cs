using System.Windows.Forms;

namespace Evsatro.Forms.Grids
{
	/// <summary>
	/// The grid used by the wizards' configuration forms.
	/// </summary>
	public class ImprovedDataGridView : DataGridView
	{
	}
}
