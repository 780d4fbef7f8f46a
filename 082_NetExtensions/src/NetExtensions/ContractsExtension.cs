namespace NetExtensions {
	/// <summary>
	/// The guard clauses of <see cref="Contracts"/> in the extension form that callers use, e.g. <c>arg.RequireArgNotNull(nameof(arg))</c>.
	/// </summary>
	public static class ContractsExtension {
		public static TObject RequireArgNotNull<TObject>(this TObject arg, string paramName) where TObject : class {
			return Contracts.RequireArgNotNull(arg, paramName);
		}
	}
}
