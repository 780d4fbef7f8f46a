/*
 * Checks license key validation and version text. MakeKey builds five-group keys by the scheme
 * LicenseKey checks, using LicenseKey's private GetCRC through reflection. The software version,
 * product list and default product are static, so the constructor sets them again before each
 * test. The registry tests write under LocalMachine and remove what they write.
 */
using System;
using System.Globalization;
using System.Reflection;
using Key;
using Xunit;

namespace Product.Tests
{
	public class KeyTests
	{
		static readonly ProductInformation Lite = new ProductInformation("P-LITE", "Product Lite", "Lite", null);
		static readonly ProductInformation Advanced = new ProductInformation("P-ADV", "Product Advanced", "Advanced", null);

		public KeyTests()
		{
			SoftwareInformation.Setup(new Version("4.0.0.20"), "beta");
			ProductInformation.SetProducts("Lite", new[] { Lite, Advanced });
			LicenseKey.SetDefaultProduct(ProductInformation.Lite);
		}

		/// <summary>
		/// Calls the private GetCRC(string, ushort, int), passing the text length as a ushort.
		/// </summary>
		static ushort Crc(string text, int polynomial)
			=> (ushort)typeof(LicenseKey).GetMethod("GetCRC", BindingFlags.NonPublic | BindingFlags.Static)
				.Invoke(null, new object[] { text, (ushort)text.Length, polynomial });

		// Builds a key by the rules LicenseKey checks: product, version, serial CRC and expiry day,
		// each xor-ed, around the factor in the fourth group.
		static string MakeKey(string serial, ushort product, ushort version, int expiryDay, ushort factor = 0x5A3C, string code = "P-ADV")
		{
			// The expiry day is xor-ed with a CRC of serial, product code and "4.00", so a key
			// made for another serial or product cannot give the same expiry.
			ushort expiry = (ushort)(expiryDay ^ Crc(serial + code + "4.00", 0xa6df));
			// Groups one to three are xor-ed with the factor in group four. For example, product 1
			// with factor 0x5A3C gives a first group of 5A3D.
			return string.Format(CultureInfo.InvariantCulture, "{0:X4}-{1:X4}-{2:X4}-{3:X4}-{4:X4}",
				product ^ factor, version ^ factor, Crc(serial, 0xa081) ^ factor, factor, expiry);
		}

		/// <summary>
		/// Counts days since 1970-01-01, the scale the expiry day uses.
		/// </summary>
		static int Today => (DateTime.Today - new DateTime(1970, 1, 1)).Days;

		[Fact]
		public void KeyOfSerialProductAndVersionIsValid()
		{
			// Product 1 resolves to Advanced, and expiry 0 gives a key that never expires.
			var key = new LicenseKey("Company", "SN1234", MakeKey("SN1234", 1, 400, 0));

			Assert.True(key.IsValid);
			Assert.Same(Advanced, key.ProductCode);
			Assert.True(key.NeverExpires);
			Assert.Equal("4.00", key.SoftwareVersion.Text);
		}

		[Fact]
		public void ExpiredKeyDropsToLiteAndIsInvalid()
		{
			// An expiry of today already counts as expired, so the key falls back to Lite.
			var key = new LicenseKey("Company", "SN1234", MakeKey("SN1234", 1, 400, Today));

			Assert.Same(Lite, key.ProductCode);
			Assert.False(key.IsValid);
		}

		[Theory]
		[InlineData("SN9999", 1, 400, 0)] // key made for another serial number
		[InlineData("SN1234", 1, 330, 0)] // key made for another version
		[InlineData("SN1234", 7, 400, 0)] // unknown product
		[InlineData("SN1234", 1, 400, 800)] // expiry beyond the allowed days
		public void KeyNotMatchingTheRulesIsRejected(string madeFor, int product, int version, int daysFromToday)
		{
			// A daysFromToday of 0 means no expiry; any other value is added to today.
			var text = MakeKey(madeFor, (ushort)product, (ushort)version, daysFromToday == 0 ? 0 : Today + daysFromToday);
			Assert.Throws<VeltebexInvalidLicenseKeyException>(() => new LicenseKey("Company", "SN1234", text));
		}

		[Fact]
		public void KeyOfBadFormatOrWithoutCompanyIsRejected()
		{
			Assert.Throws<VeltebexInvalidLicenseKeyException>(() => new LicenseKey("Company", "SN1234", "12345"));
			// An empty company is rejected even with a well-formed key.
			Assert.Throws<VeltebexInvalidLicenseKeyException>(() => new LicenseKey("", "SN1234", MakeKey("SN1234", 1, 400, 0)));
		}

		[Fact]
		public void MissingRegistryKeyGivesTheUnlicensedLiteKey()
		{
			var key = LicenseKey.FromRegistry(@"Software\NoSuchCompany\NoSuchProduct\License");

			Assert.Same(Lite, key.ProductCode);
			Assert.False(key.IsValid);
		}

		// regproducts.exe stores the unlicensed key where FromRegistry reads it, which refuses it, and clears it.
		[Fact]
		public void SaveAndClearRunRegproductsOnTheKeyFromRegistryReads()
		{
			// The company and product names form the registry path
			// Software\Company\Product\License.
			SoftwareInformation.CompanyName = "T074 Company";
			SoftwareInformation.ProductName = "T074 Product";
			string path = @"Software\T074 Company\T074 Product\License";
			var key = new LicenseKey();

			key.SaveToRegistry();
			using (var reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path))
				Assert.Equal(string.Empty, reg.GetValue("SoftwareKey"));
			Assert.Same(Lite, LicenseKey.FromRegistry(path).ProductCode);
			key.ClearFromRegistry();
			// OpenSubKey returns null for a missing key, so this shows the clear removed the whole
			// key.
			Assert.Null(Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path));
		}

		[Fact]
		public void LongVersionStringShowsStageAndHotfix()
		{
			var wrong = new Version("3.30.301.0");
			VersionRemappers.AddVersionRempapper(v => v == wrong ? new Version("3.30.300.0") : null);

			Assert.Equal("3.30", SoftwareInformation.ToLongVersionString("3.30.301.0"));
			Assert.Equal("4.00 Beta 5", SoftwareInformation.ToLongVersionString("4.0.205.0"));
			Assert.Equal("4.00 Hotfix 2", SoftwareInformation.ToLongVersionString("4.0.2.0"));
			// The stage comes from the "beta" passed to Setup in the constructor.
			Assert.Equal(SoftwareDevelopmentStage.S02_beta, SoftwareInformation.CurrentVersion.Stage);
		}
	}
}
