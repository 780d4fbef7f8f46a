// Stands in for the host framework's watch of a variable or an expression on the simulated controller: it reads the value that the online application keeps for the expression.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostWatchVarRef : IOnlineVarRef3
	{
		private readonly HostOnlineApplication _application;

		public HostWatchVarRef(HostOnlineApplication application, IExpression expression)
		{
			_application = application;
			Expression = expression;
		}

		public IExpression Expression { get; }

		/// <summary>
		/// Good while the application is logged in; a variable that was never written reads as no value.
		/// </summary>
		public VarRefState State => _application.IsLoggedIn ? VarRefState.Good : VarRefState.Unknown;

		/// <summary>
		/// An expression that names no variable (an operation, a conversion or a literal) is worked out from the constant expression that the online
		/// expression interpreter writes of it with the current values.
		/// </summary>
		public object Value
		{
			get
			{
				object value = null;
				if (!_application.IsLoggedIn || _application.Values.TryGetValue(Expression.ToString(), out value))
					return value;
				if (!(Expression is IOperatorExpression || Expression is IConversionExpression || Expression is HostParser.ParenthesisExpression || Expression is ILiteralExpression))
					return null;
				ICompiledType type;
				return HostConstantEvaluator.Evaluate(new OnlineExpressionInterpreter.OnlineExpressionInterpreter(_application.ApplicationGuid).GetConstantExpression(Expression.ToString(), out type));
			}
		}

		public object PreparedValue { get; set; }

		/// <summary>
		/// The simulated controller keeps values, not their raw bytes.
		/// </summary>
		public byte[] RawValue => null;

		public object Tag { get; set; }

		public bool IsMonitoring { get; private set; }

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
			_application.Release(this);
		}

		/// <summary>
		/// The value is read when asked for, so no change is told.
		/// </summary>
		public event OnlineVarRefEventHandler Changed { add { } remove { } }

		/// <summary>
		/// Forced while the application keeps a forced value for the expression.
		/// </summary>
		public bool Forced
		{
			get { return _application.IsForced(Expression.ToString()); }
		}
	}
}
