// Stands in for the host framework's monitoring utilities: the system instance of IMonitoringUtilities; it checks that an expression is an operand and that a value is a literal, as the stand-in's parser and converter read them.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
	[SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.IMonitoringUtilities")]
	public class HostMonitoringUtilities : IMonitoringUtilities
	{
		public void CheckValidAddress(string stExpression)
		{
			IScanner scanner = new HostScanner(stExpression ?? string.Empty);
			IExpression expression = new HostParser(scanner).ParseExpression();
			if (expression == null || expression.IsLiteral || expression is ILiteralExpression)
				throw new ArgumentException("The expression is no variable: " + stExpression);
		}

		public void CheckValidValue(IVarRef varRef, string stValue, Guid applicationGuid)
		{
			object value;
			TypeClass typeClass;
			new HostConverterFromIEC().GetLiteralValue(stValue, out value, out typeClass);
			if (value == null)
				throw new ArgumentException("The value is no literal: " + stValue);
		}


		/// <summary>
		/// The value must be a literal, as for a variable of the type.
		/// </summary>
		public void CheckValidValue(IType type, string stValue, Guid applicationGuid)
		{
			CheckValidValue((IVarRef)null, stValue, applicationGuid);
		}
	}
}
