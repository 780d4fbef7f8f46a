using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Builds the expression of a defined input value: the member that the value names, of the
	/// variable at the input (e.g. "fb.xValue" for the input expression "fb" and the value "xValue").
	/// </summary>
	[TypeGuid("{A3F1C8D6-27B4-4E95-8D0A-6B2E9F4C1D78}")]
	public class CFCLanguageModelHelper : ICFCLanguageModelHelper
	{
		/// <summary>
		/// Null where the pin has no defined input value.
		/// </summary>
		public IExpression GetDefinedInputValueExpression(ICFCPin inputPin, string stInputExpression)
		{
			ICFCDefinedInputValuePin pin = inputPin as ICFCDefinedInputValuePin;
			if (pin == null || !pin.HasDefinedInputValue)
				return null;
			return GetDefinedInputValueExpression(pin.DefinedInputValue, stInputExpression);
		}

		/// <summary>
		/// Null where the value or the input expression is empty or the member access does not parse.
		/// </summary>
		public IExpression GetDefinedInputValueExpression(string stDefinedValue, string stInputExpression)
		{
			if (string.IsNullOrWhiteSpace(stDefinedValue) || string.IsNullOrWhiteSpace(stInputExpression))
				return null;
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stInputExpression.Trim() + "." + stDefinedValue.Trim(), false, false, false, false);
			return APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseOperand();
		}
	}
}
