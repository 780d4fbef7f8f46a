// Stands in for the host framework's IOnlineApplication5.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineApplication5 : IOnlineApplication
	{
		ApplicationState ApplicationState { get; }

		OperatingState OperatingState { get; }

		void Start();

		void Stop();

		void SingleCycle();

		void Reset(ResetOption resetOption);

		IOnlineVarRef[] GetForcedVarRefs();

		bool ReleaseForceValues();
	}
}
