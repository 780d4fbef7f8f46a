namespace NextoVickie {
	/// <summary>
	/// Plug-in point: adds the definitions of one or more Vickie device sets to the builder.
	/// </summary>
	public interface IVickieSetDefinitionInitializer {
		void Initialize(IVickieSetDefinitionBuilder builder);
	}
}
