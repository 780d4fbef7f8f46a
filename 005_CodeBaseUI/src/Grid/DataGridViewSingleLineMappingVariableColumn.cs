/*
 * Column that uses DataGridViewSingleLineMappingVariableCell as its cell template, so its cells
 * edit through MappingVariableEditingControl.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace CodeBaseUI.Grid
{
	public class DataGridViewSingleLineMappingVariableColumn : DataGridViewColumn
	{
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
		public DataGridViewSingleLineMappingVariableColumn()
			: base(new DataGridViewSingleLineMappingVariableCell())
		{
		}
	}
}
