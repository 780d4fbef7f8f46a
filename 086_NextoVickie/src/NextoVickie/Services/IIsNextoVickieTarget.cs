namespace NextoVickie.Services {
	/// <summary>
	/// Tells whether the target device of the current scope belongs to a Vickie device set.
	/// </summary>
	public interface IIsNextoVickieTarget {
		bool Value { get; }
	}
}
