// Stands in for the host framework's IOnlineVarRef.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineVarRef
	{
		PELTELOR.ElreVia.Core.LanguageModel.IExpression Expression { get; }

		VarRefState State { get; }

		object Value { get; }

		object PreparedValue { get; set; }

		void ResumeMonitoring();

		void SuspendMonitoring();

		void Release();

		event OnlineVarRefEventHandler Changed;

		byte[] RawValue { get; }

		bool Forced { get; }
	}
}
