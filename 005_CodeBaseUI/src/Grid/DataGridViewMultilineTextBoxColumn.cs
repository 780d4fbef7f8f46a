/*
 * Column that uses DataGridViewMultilineTextBoxCell as its cell template, turns on wrapping by
 * default and holds the MaxLines limit that the cell's edit handlers read.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace CodeBaseUI.Grid
{
	public class DataGridViewMultilineTextBoxColumn : DataGridViewColumn
	{
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
		public DataGridViewMultilineTextBoxColumn()
		  : base(new DataGridViewMultilineTextBoxCell())
		{
			this.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
		}

		/// <summary>
		/// The default is 0, so typing into empty text goes from 0 to 1 line and is undone until
		/// this is set.
		/// </summary>
		public int MaxLines { get; set; }
	}
}
