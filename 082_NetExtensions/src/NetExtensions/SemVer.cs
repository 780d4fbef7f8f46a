/*
 * Turns range strings into predicates over System.Version and applies them to one version string
 * or to a sequence. A range is "*", one to three numbers ending in ".*", or exactly four numbers.
 * A version string that Version cannot parse is instead compared to the range as plain text, with
 * exact ordinal equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace NetExtensions {
	/// <summary>
	/// Compares semantic versions using ranges defined in https://docs.npmjs.com/misc/semver#advanced-range-syntax. Instead of prerelease support, this supports strings.
	/// </summary>
	public static class SemVer {
		public const string RangePattern = @"\*|\d+(\.\d+){0,2}\.\*|\d+(\.\d+){3}";
		private static readonly Regex RangeRegex = new Regex($"^({RangePattern})$");

		public static bool Satisfies(string stringVersion, string range) {
			NetExtensions.Contracts.RequireArgNotNull(stringVersion, nameof(stringVersion));
			NetExtensions.Contracts.RequireArgNotNull(range, nameof(range));

			if (Version.TryParse(stringVersion, out Version version)) {
				return CreateMatch(range).Invoke(version);
			}

			// If it isn't a version, it's a string.
			return string.Equals(stringVersion, range, StringComparison.Ordinal);
		}

		public static IEnumerable<Version> WhereSatisfying(IEnumerable<Version> versions, string range) {
			NetExtensions.Contracts.RequireArgNotNull(versions, nameof(versions));
			NetExtensions.Contracts.RequireArgNotNull(range, nameof(range));

			var isMatch = CreateMatch(range);
			// The predicate is built once, so a bad range throws here, but Where filters lazily as
			// the result is enumerated.
			return versions.Where(isMatch);
		}

		public static Func<Version, bool> CreateMatch(string range) {
			NetExtensions.Contracts.RequireArgNotNull(range, nameof(range));

			range = range.Trim();
			if (!RangeRegex.IsMatch(range)) {
				throw new Exception($"Invalid range format '{range}'");
			}

			bool xIsLast = range.Last() == '*';
			// For "1.2.*" the split gives three parts with "*" last, so partsCount is 2 and
			// partNumbers is [1, 2]; for "*" partsCount is 0.
			int partsCount = range.Split('.').Length - (xIsLast ? 1 : 0);

			var partNumbers = range.Split('.')
																.Take(partsCount)
																.Select(int.Parse)
																.ToArray();

			bool hasRange = partsCount > 0;
			bool isAny = !hasRange && xIsLast;
			bool isExact = hasRange && !xIsLast;

			if (hasRange && xIsLast) {
				var minValidVersion = CreateVersion(partNumbers, false);
				var maxValidVersion = CreateVersion(partNumbers, true);

				// The interval is half-open: for "1.2.*" the minimum is 1.2 and the maximum 1.3,
				// so 1.2.5 matches and 1.3 does not.
				return v => v >= minValidVersion && v < maxValidVersion;
			}

			if (isExact) {
				var version = CreateVersion(partNumbers, false);

				// The regex allows exact ranges only with four numbers, so this compares all four
				// parts.
				return v => version == v;
			}

			if (isAny) {
				return v => true;
			}

			throw new Exception($"Invalid range format '{range}'");

			Version CreateVersion(int[] nums, bool incLast) {
				if (incLast) {
					// Copies the array so bumping the last number leaves partNumbers unchanged.
					nums = nums.ToArray();
					nums[partsCount - 1]++;
				}

				switch (nums.Length) {
					case 0:
						return new Version();
					case 1:
						// Version needs at least two parts, so a single number n becomes n.0; for
						// "1.*" this gives 1.0 up to 2.0.
						return new Version(nums[0], 0);
					default:
						return Version.Parse(string.Join(".", nums));
				}
			}
		}
	}
}
