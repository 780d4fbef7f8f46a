// Stands in for the host framework's online variable reference: it holds the value that the host's online application read for an expression.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostOnlineVarRef : IOnlineVarRef2
	{
		public HostOnlineVarRef(IExpression expression, VarRefState state, object value)
		{
			Expression = expression;
			State = state;
			Value = value;
		}

		public IExpression Expression { get; }

		public VarRefState State { get; }

		public object Value { get; }

		public object PreparedValue { get; set; }

		/// <summary>
		/// The simulated controller keeps values, not their raw bytes.
		/// </summary>
		public byte[] RawValue => null;

		public object Tag { get; set; }

		public bool IsMonitoring { get; private set; } = true;

		public void ResumeMonitoring()
		{
			IsMonitoring = true;
		}

		public void SuspendMonitoring()
		{
			IsMonitoring = false;
		}

		public void Release()
		{
			IsMonitoring = false;
		}

		/// <summary>
		/// The value read once does not change, so this is never raised.
		/// </summary>
		public event OnlineVarRefEventHandler Changed { add { } remove { } }

		/// <summary>
		/// A value read once is never forced through this reference.
		/// </summary>
		public bool Forced => false;
	}
}
