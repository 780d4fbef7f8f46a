namespace NetExtensions {
	/// <summary>
	/// The guard clauses of <see cref="Contracts"/> and the helpers of <see cref="HexHelper"/> and <see cref="SemVer"/> in the extension form that callers use, e.g. <c>arg.RequireArgNotNull(nameof(arg))</c>.
	/// </summary>
	public static class ContractsExtension {
		public static TObject RequireArgNotNull<TObject>(this TObject arg, string paramName) where TObject : class {
			return Contracts.RequireArgNotNull(arg, paramName);
		}

		public static string RequireArgNotNullOrWhiteSpace(this string arg, string paramName) {
			return Contracts.RequireArgNotNullOrWhiteSpace(arg, paramName);
		}

		public static string ConvertToHex(this long value) {
			return HexHelper.ConvertToHex(value);
		}

		public static bool Satisfies(this string stringVersion, string range) {
			return SemVer.Satisfies(stringVersion, range);
		}
	}
}
