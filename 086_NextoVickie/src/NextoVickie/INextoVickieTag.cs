using NextoSet;

namespace NextoVickie {
	/// <summary>
	/// Tag of the device sets whose controllers hang below a bus slave device, built by the
	/// Vickie set definition builder.
	/// </summary>
	public interface INextoVickieTag : INextoTag {
	}
}
