namespace NextoVickie {
	/// <summary>
	/// Tag of the HX family, one of the Vickie device sets.
	/// </summary>
	public interface INextoHXTag : INextoVickieTag {
	}
}
