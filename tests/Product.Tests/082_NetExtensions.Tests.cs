/*
 * Checks the shared helper library directly: argument guards, list and dictionary extensions, hex
 * text in the IEC 16# form, version pattern matching and count-dependent string formatting. Every
 * call is static and no state carries over between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetExtensions;
using Utility;
using Xunit;

namespace Product.Tests
{
	public class NetExtensionsTests
	{
		[Fact]
		public void Contracts_ThrowOnBadArgumentsAndPassGoodOnesThrough()
		{
			// A valid argument is returned unchanged, so the guard can be used inline.
			Assert.Equal("x", Contracts.RequireArgNotNull("x", "p"));
			// The thrown exception carries the parameter name that was passed in.
			Assert.Equal("p", Assert.Throws<ArgumentNullException>(() => Contracts.RequireArgNotNull<string>(null, "p")).ParamName);
			Assert.Throws<ArgumentException>(() => Contracts.RequireArgNotNullOrWhiteSpace(" ", "p"));
			Assert.Throws<ArgumentOutOfRangeException>(() => Contracts.RequireBoundedArg(1, 3, 4, "p"));
			Assert.Throws<ArgumentOutOfRangeException>(() => Contracts.RequireArgPositive(0, "p"));
			Assert.Throws<ArgumentException>(() => Contracts.RequireArgNotEmpty(Guid.Empty, "p"));
			Assert.Throws<ArgumentException>(() => Contracts.RequireArgNotNanOrNotInfinity(float.PositiveInfinity, "p"));
		}

		[Fact]
		public void CollectionAndDictionaryHelpers()
		{
			var list = new List<int> { 1 };
			list.AddRange(new[] { 2, 3 });
			Assert.Equal(new[] { 1, 2, 3 }, list);

			var dict = new Dictionary<string, int>();
			int calls = 0;
			// The factory runs only for a missing key, and its value is stored: the second call
			// returns the stored 7, not 8, and the counter stays at 1.
			Assert.Equal(7, dict.GetValueOrCreate("a", () => { calls++; return 7; }));
			Assert.Equal(7, dict.GetValueOrCreate("a", () => { calls++; return 8; }));
			Assert.Equal(1, calls);
			Assert.Equal(0, dict.GetValueOrDefault("b"));
			// For a missing key the new-instance variant yields a fresh empty list.
			Assert.Empty(new Dictionary<string, List<int>>().GetValueOrNew("c"));

			// The read-only dictionary is a live view, not a copy: a key written to dict
			// afterwards is visible through it.
			var readOnly = dict.ToReadOnlyDictionary();
			dict["z"] = 1;
			Assert.True(readOnly.ContainsKey("z"));
			// Tuples become dictionary entries and sorting by key puts "a" before "b".
			Assert.Equal("a", new[] { ("b", 2), ("a", 1) }.ToDictionary().ToSortedDictionary().Keys.First());
		}

		[Fact]
		public void HexHelper_ReadsIecHexAndWritesIt()
		{
			// The 16# prefix is required: "16#FF" reads as 255, while plain "FF" reads as 0 in the
			// long variant.
			Assert.Equal(255u, HexHelper.GetUintFromHexString("16#FF"));
			Assert.Equal(0L, HexHelper.GetLongFromHexString("FF"));
			// The output is padded to two hex digits after the prefix.
			Assert.Equal("16#05", HexHelper.ConvertToHex(5));
		}

		[Fact]
		public void SemVer_MatchesWildcardExactAndStringRanges()
		{
			Assert.True(SemVer.Satisfies("1.2.9.0", "1.2.*"));
			Assert.False(SemVer.Satisfies("1.3.0.0", "1.2.*"));
			Assert.True(SemVer.Satisfies("3.5.0.0", "3.*"));
			Assert.True(SemVer.Satisfies("1.2.3.4", "1.2.3.4"));
			Assert.False(SemVer.Satisfies("1.2.3.5", "1.2.3.4"));
			Assert.True(SemVer.Satisfies("9.9", "*"));
			// Non-numeric text matches only itself.
			Assert.True(SemVer.Satisfies("beta", "beta"));
			// A two-part pattern without a wildcard is rejected when the matcher is built.
			Assert.Throws<Exception>(() => SemVer.CreateMatch("1.2"));
			var versions = new[] { new Version(1, 1), new Version(1, 2, 5), new Version(2, 0) };
			Assert.Equal(new[] { new Version(1, 2, 5) }, SemVer.WhereSatisfying(versions, "1.2.*"));
		}

		[Fact]
		public void FormatStr_ChoosesZeroOneOrOtherAndIsInvariant()
		{
			// {0} is the count and {1} the first extra argument; count 0 picks the first text, 1
			// the second, anything else the third.
			Assert.Equal("none", StringUtil.FormatStr("none", "one {1}", "{0} {1}s", 0, "file"));
			Assert.Equal("one file", StringUtil.FormatStr("none", "one {1}", "{0} {1}s", 1, "file"));
			Assert.Equal("3 files", StringUtil.FormatStr("none", "one {1}", "{0} {1}s", 3, "file"));
			// With no zero text, count 0 falls back to the general text and gives "0 files".
			Assert.Equal("0 files", StringUtil.FormatStr(null, "one {1}", "{0} {1}s", 0, "file"));
			Assert.Throws<ArgumentNullException>(() => StringUtil.FormatStr("none", null, "{0}", 1));
			// The invariant culture always gives "." as the decimal separator.
			Assert.Equal("1.5", StringUtil.FormatStr("{0}", 1.5));
		}
	}
}
