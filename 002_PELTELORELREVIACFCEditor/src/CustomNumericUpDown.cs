/*
 * A NumericUpDown that shows its value followed by a space and a unit, such as "100 %", or the
 * plain number when no unit is set.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CFCEditor
{
	public class CustomNumericUpDown : NumericUpDown
	{
		public CustomNumericUpDown()
			:base()	{}

		public CustomNumericUpDown(string additionUnit)
		{
			AdditionalUnit = additionUnit;
		}

		protected override void UpdateEditText()
		{
			if(!string.IsNullOrEmpty(AdditionalUnit))
				Text = Value + " " + AdditionalUnit;
			else
				base.UpdateEditText();
		}

		public string AdditionalUnit { get; set; }
	}
}
