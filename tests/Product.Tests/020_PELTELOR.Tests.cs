using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Ethercat.Controls;
using Xunit;

namespace Product.Tests
{
	public class EthercatControlsTests
	{
		[Fact]
		public void HexControlShowsAndParsesTheIecHexPrefixAndClampsToItsRange()
		{
			using (NumericalHexControl ctl = new NumericalHexControl { Hexadecimal = true })
			{
				ctl.Value = 255;
				Assert.Equal("16#FF", ctl.Text);

				// Typed text is taken on the next read of Value, with or without the prefix.
				TextBox edit = ctl.Controls.OfType<TextBox>().Single();
				edit.Text = "16#1F";
				Assert.Equal(31m, ctl.Value);
				edit.Text = "12";
				Assert.Equal(12m, ctl.Value);

				ctl.Maximum = 100;
				ctl.Value = 500;
				Assert.Equal(100m, ctl.Value);
				ctl.DownButton();
				Assert.Equal(99m, ctl.Value);
			}
		}

		[Fact]
		public void WarningUpDownParsesInvariantTextClampsAndDropsFractionsWithoutDecimalPlaces()
		{
			Type type = typeof(NumericalHexControl).Assembly.GetType("PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning", true);
			using (NumericUpDown ctl = (NumericUpDown)Activator.CreateInstance(type, true))
			{
				ctl.Maximum = 537.6m;
				ctl.DecimalPlaces = 1;
				ctl.Text = "1.6";
				Assert.Equal("1.6", ctl.Text);
				ctl.Text = "999";
				Assert.Equal("537.6", ctl.Text);

				ctl.DecimalPlaces = 0;
				ctl.Text = "2.7";
				Assert.Equal("2", ctl.Text);
			}
		}
	}
}
