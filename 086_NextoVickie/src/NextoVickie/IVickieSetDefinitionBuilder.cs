using System.Collections.Generic;

using NextoSet;

namespace NextoVickie {
	/// <summary>
	/// Collects the definitions of the Vickie device sets; each initializer adds its families.
	/// </summary>
	public interface IVickieSetDefinitionBuilder {
		void Add(string busDeviceId, INextoTag tag, IEnumerable<TargetCpuPair> vickieDevices);
	}
}
