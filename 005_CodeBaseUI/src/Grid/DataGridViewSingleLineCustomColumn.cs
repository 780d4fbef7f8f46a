/*
 * Column that uses DataGridViewSingleLineCustomCell as its cell template, so its cells edit
 * through GenericVariableEditingControl and raise ButtonClick.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace CodeBaseUI.Grid
{
	public class DataGridViewSingleLineCustomColumn : DataGridViewColumn
	{
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
		public DataGridViewSingleLineCustomColumn()
			: base(new DataGridViewSingleLineCustomCell())
		{
		}
	}
}
