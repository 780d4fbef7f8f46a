using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using UtilityUI.Controls;
using Xunit;

namespace Product.Tests
{
	public class ControlsTests
	{
		// Types text as the user would and leaves the box, which reports through the callback.
		static void TypeAndLeave(NumericUpDownExtended box, string text)
		{
			typeof(UpDownBase).GetProperty("UserEdit", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(box, true);
			box.Text = text;
			typeof(NumericUpDownExtended).GetMethod("OnValidating", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new CancelEventArgs() });
		}

		[Fact]
		public void TypedInvalidAndOutOfRangeValuesAreReported()
		{
			var messages = new List<string>();
			NumericUpDownExtended.SetCallbacksForUtilityUI(messages.Add);
			using (var box = new NumericUpDownExtended { Minimum = 0, Maximum = 10 })
			{
				TypeAndLeave(box, "abc");
				TypeAndLeave(box, "42");
				box.SetParameterName("Speed");
				TypeAndLeave(box, "-1");
				TypeAndLeave(box, "5");
			}

			Assert.Equal(3, messages.Count);
			Assert.Contains("Invalid", messages[0]);
			Assert.Contains("out of range", messages[1]);
			Assert.Contains("0", messages[1]);
			Assert.Contains("10", messages[1]);
			Assert.Contains("Speed", messages[2]);
		}

		// Under a culture with a comma decimal separator a value set by the program is read back
		// from the text the box shows for it.
		[Fact]
		public void ValueSetUnderACommaCultureIsShownInThatCulture()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			try
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				using (var box = new NumericUpDownExtended { Maximum = 10000, DecimalPlaces = 1, ThousandsSeparator = true })
				{
					box.Value = 1234.5m;

					Assert.Equal("1.234,5", box.Text);
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}
	}
}
