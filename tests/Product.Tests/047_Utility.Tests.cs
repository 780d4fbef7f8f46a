/*
 * Exercises the Utility helpers through their public behaviour. It covers configuration lookups
 * that fall back to the defaults passed in, a dev config file read from beside the assembly, and
 * OEM entries chosen by UI culture. It also covers XPath-driven XML writing with typed reading and
 * its exception kinds, glob matching, ranges, a scoped cache, the property-change helper and null
 * filtering. Each test restores whatever shared state it changes, such as the thread culture or
 * the files it writes. The collection attribute makes xUnit run these tests one after another with
 * the others of that collection, because ConfigurationOptions is static.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Utility;
using Utility.Helpers;
using Utility.Linq;
using Utility.Xml;
using Utility.Xml.Exceptions;
using Xunit;

namespace Product.Tests
{
	[Collection("ConfigurationOptions")]
	public class UtilityTests
	{
		[Fact]
		public void ConfigurationFallsBackToDefaultsAndDevConfigReadsFirstLine()
		{
			// With a company and product that have no stored settings, every lookup returns the
			// default it was given.
			ConfigurationOptions.CompanyName = "NoSuchCompany";
			ConfigurationOptions.ProductName = "NoSuchProduct";
			Assert.True(ConfigurationOptions.GetValueBoolean("EnableLog", true));
			Assert.Equal("fallback", ConfigurationOptions.GetValueString("Name", "fallback"));

			var dir = Path.GetDirectoryName(typeof(DevSetup).Assembly.Location);
			var name = "h047" + Guid.NewGuid().ToString("N");
			// The file has padding and a second line, so the expected value shows that ReadConfig
			// takes only the first line, trimmed.
			File.WriteAllText(Path.Combine(dir, name + ".conf"), "  Parallel X  \nsecond line");
			Assert.Equal("Parallel X", DevSetup.ReadConfig(name));
			File.Delete(Path.Combine(dir, name + ".conf"));
			// Once the file is gone, ReadConfig returns null instead of throwing.
			Assert.Null(DevSetup.ReadConfig(name));
		}

		[Fact]
		public void OemCustomizationPicksTheEntryOfTheUiLanguage()
		{
			var path = Path.GetTempFileName();
			// One entry has no language attribute and two are tagged pt-BR and en-US.
			File.WriteAllText(path, "<OEM><ContactSupportUrl>none</ContactSupportUrl><ContactSupportUrl language=\"pt-BR\">pt</ContactSupportUrl><ContactSupportUrl language=\"en-US\">en</ContactSupportUrl></OEM>");
			var culture = Thread.CurrentThread.CurrentUICulture;
			try
			{
				// The neutral culture "en" still selects the en-US entry.
				Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
				Assert.Equal("en", new OEMCustomization(path).ContactSupportUrl);
				Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
				// No entry matches de-DE, and the untagged "none" entry is not used as a fallback,
				// so the property is null.
				Assert.Null(new OEMCustomization(path).ContactSupportUrl);
			}
			finally
			{
				// Restoring the culture in finally keeps a failed assert from leaving de-DE on
				// this thread for later tests.
				Thread.CurrentThread.CurrentUICulture = culture;
				File.Delete(path);
			}
		}

		enum Mode { Off, Fast }

		[Fact]
		public void XmlWrittenByXPathReadsBackWithTypedErrors()
		{
			var root = new XElement("config");
			// Each XPath creates the missing elements and attributes along the way, so one call
			// builds device, port and name under the empty root, and 502 is stored as text.
			XmlWriter.UpdateValuesByXPath(root, ("device/port/@number", 502), ("device/port/@mode", "fast"), ("device/name", "PLC"), ("device/@kind", "slow"));
			XmlWriter.CreateNewElementsByXPath(root, "device/slot", "1", ("id", 7));

			Assert.Equal("502", XmlReader.GetAttributeStringByXPath(root, "device/port/@number"));
			// The stored text "fast" parses to Mode.Fast, so the enum read ignores case.
			Assert.Equal(Mode.Fast, XmlReader.GetAttributeEnumByXPath(root, "device/port/@mode", Mode.Off));
			Assert.Equal(7, XmlReader.GetAttributeInt(XmlReader.GetElementByXPath(root, "device/slot"), "id"));
			Assert.Equal("PLC", XmlReader.GetElement(XmlReader.GetElement(root, "device"), "name").Value);
			// A path through a missing element yields the given default instead of throwing.
			Assert.Equal("dflt", XmlReader.GetAttributeStringByXPath(root, "device/missing/@x", "dflt"));

			Assert.Throws<MissingElementException>(() => XmlReader.GetElement(root, "missing"));
			Assert.Throws<MissingAttributeException>(() => XmlReader.GetAttributeByXPath(root, "device/port/@missing"));
			// "slow" is no Mode name, so the enum read throws instead of returning the default.
			Assert.Throws<UnexpectedValueException>(() => XmlReader.GetAttributeEnumByXPath(root, "device/@kind", Mode.Off));
			// Reading the text "fast" as an int fails with the library's XmlException.
			Assert.Throws<Utility.Xml.Exceptions.XmlException>(() => XmlReader.GetAttributeInt(root.Element("device").Element("port"), "mode"));
		}

		[Fact]
		public void GlobRangeAndCacheFollowTheirRules()
		{
			// Matching ignores case and the pattern must cover the whole text, so a trailing x
			// fails; "." is literal, unlike "?", which stands for one character.
			Assert.True(GlobPattern.IsMatch(@"logs\app.LOG", "*.log"));
			Assert.False(GlobPattern.IsMatch("app.logx", "*.log"));
			Assert.True(GlobPattern.IsMatch("a1.txt", "a?.txt"));
			Assert.False(GlobPattern.IsMatch("abtxt", "a.txt"));

			// The second argument is a length: 5..7 lies inside 0..19, while 5..7 and 8..9 only
			// touch; a zero length is rejected.
			Assert.True(new Range(5, 3).Intersects(new Range(0, 20)));
			Assert.False(new Range(5, 3).Intersects(new Range(8, 2)));
			Assert.Throws<ArgumentOutOfRangeException>(() => new Range(1, 0));

			var calls = 0;
			Func<string, int> create = s => ++calls;
			TempCache.GetValue("k", create);
			using (TempCache.Start())
			{
				using (TempCache.Start())
				{
					TempCache.GetValue("k", create);
				}

				TempCache.GetValue("k", create);
			}

			TempCache.GetValue("k", create);
			// The first call, outside any scope, creates a value (1). The call in the inner scope
			// creates one (2). The call after the inner scope ends reuses that value, because the
			// outer scope still holds the cache. The last call, outside again, creates a value
			// (3).
			Assert.Equal(3, calls);
		}

		[Fact]
		public void MvvmAndLinqHelpers()
		{
			var raised = 0;
			var field = 1;
			PropertyChangedEventHandler handler = (s, e) => { Assert.Equal("Value", e.PropertyName); raised++; };
			// UpdateField stores the value and raises PropertyChanged only when the value differs,
			// and returns whether it did; the repeat with 2 returns false and raises nothing.
			Assert.True(MvvmHelper.UpdateField(this, handler, ref field, 2, "Value"));
			Assert.False(MvvmHelper.UpdateField(this, handler, ref field, 2, "Value"));
			Assert.Equal(1, raised);

#pragma warning disable CS0618
			Assert.Equal(new[] { "a", "b" }, new[] { "b", null, "a" }.WhereIsNotNull().OrderBy(StringComparer.Ordinal));
			// A null source yields an empty sequence instead of throwing.
			Assert.Empty(((string[])null).WhereIsNotNull());
#pragma warning restore CS0618
		}
	}
}
