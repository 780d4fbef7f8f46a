// Stands in for the host framework's compiler where it works out a constant expression (as the online expression interpreter writes one):
// literals, parentheses, conversions and the operators of ST over numbers, booleans and strings; a call or any other expression has no value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public static class HostConstantEvaluator
	{
		/// <summary>
		/// The value of the constant expression: a bool, a long for an integer, a float for a REAL, a double for an LREAL or a string; null when it
		/// has none.
		/// </summary>
		public static object Evaluate(string stExpression)
		{
			// Each number (outside a string) is read here as the value of its type (a REAL a float) and stands in the text as a name.
			List<object> numbers = new List<object>();
			string stText = s_number.Replace(stExpression ?? string.Empty, match =>
			{
				if (!match.Groups[3].Success)
					return match.Value;
				string stNumber = match.Groups[2].Value + match.Groups[3].Value.Replace("_", string.Empty);
				object value = stNumber.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0 ? (object)double.Parse(stNumber, CultureInfo.InvariantCulture) : long.Parse(stNumber, CultureInfo.InvariantCulture);
				HostCompiledType type = match.Groups[1].Success ? HostCompiledType.FromName(match.Groups[1].Value) : null;
				numbers.Add(type != null ? Convert(value, type.Class) : value);
				return NumberName + (numbers.Count - 1);
			});
			return Evaluate(new HostParser(new HostScanner(stText)).ParseExpression(), numbers);
		}

		private static readonly Regex s_number = new Regex(@"'(?:\$.|[^'$])*'|""(?:\$.|[^""$])*""|(?<![\w#.])(?:([A-Za-z]+)#)?((?<=#)-)?(\d[\d_]*(?:\.\d[\d_]*)?(?:[Ee][+-]?\d+)?)(?![\w#.:-])");

		private const string NumberName = "__number";

		private static object Evaluate(IExpression expression, List<object> numbers)
		{
			if (expression is HostParser.ParenthesisExpression)
				return Evaluate(((HostParser.ParenthesisExpression)expression).Inner, numbers);
			if (expression is IVariableExpression && expression.ToString().StartsWith(NumberName, StringComparison.Ordinal))
				return numbers[int.Parse(expression.ToString().Substring(NumberName.Length), CultureInfo.InvariantCulture)];
			if (expression is ILiteralExpression)
			{
				object value;
				TypeClass typeClass;
				new HostConverterFromIEC().GetLiteralValue(expression.ToString(), out value, out typeClass);
				return value;
			}
			if (expression is IConversionExpression)
				return Convert(Evaluate(((IConversionExpression)expression).Exp, numbers), ((IConversionExpression)expression).To);
			IOperatorExpression op = expression as IOperatorExpression;
			if (op == null)
				return null;
			List<object> operands = new List<object>();
			foreach (IExpression operand in op.Operands)
				operands.Add(Evaluate(operand, numbers));
			if (operands.Contains(null))
				return null;
			if (operands.Count == 1 && op.Code == Operator.NEG)
				return operands[0] is float ? -(float)operands[0] : operands[0] is double ? (object)-(double)operands[0] : -System.Convert.ToInt64(operands[0]);
			if (operands.Count == 1)
				return operands[0] is bool ? (object)!(bool)operands[0] : ~System.Convert.ToInt64(operands[0]);
			object left = operands[0], right = operands[1];
			switch (op.Code)
			{
				case Operator.BoolAnd:
				case Operator.BoolOr:
				case Operator.BoolXor:
					if (left is bool && right is bool)
						return op.Code == Operator.BoolAnd ? (bool)left & (bool)right : op.Code == Operator.BoolOr ? (bool)left | (bool)right : (bool)left ^ (bool)right;
					long lLeft = System.Convert.ToInt64(left), lRight = System.Convert.ToInt64(right);
					return op.Code == Operator.BoolAnd ? lLeft & lRight : op.Code == Operator.BoolOr ? lLeft | lRight : lLeft ^ lRight;
				case Operator.BoolCmpEQ:
				case Operator.BoolCmpNE:
				case Operator.BoolCmpLT:
				case Operator.BoolCmpGT:
				case Operator.BoolCmpLE:
				case Operator.BoolCmpGE:
					int nCompare = left is string || right is string ? string.CompareOrdinal(left.ToString(), right.ToString())
						: System.Convert.ToDouble(left).CompareTo(System.Convert.ToDouble(right));
					return op.Code == Operator.BoolCmpEQ ? nCompare == 0 : op.Code == Operator.BoolCmpNE ? nCompare != 0 : op.Code == Operator.BoolCmpLT ? nCompare < 0
						: op.Code == Operator.BoolCmpGT ? nCompare > 0 : op.Code == Operator.BoolCmpLE ? nCompare <= 0 : nCompare >= 0;
			}
			// Arithmetic is done on integers unless an operand is a real number; a REAL and an integer give a REAL.
			if (left is float || left is double || right is float || right is double || op.Code == Operator.BitPower)
			{
				double dLeft = System.Convert.ToDouble(left), dRight = System.Convert.ToDouble(right);
				double dResult = op.Code == Operator.BoolAdd ? dLeft + dRight : op.Code == Operator.BoolSub ? dLeft - dRight : op.Code == Operator.BoolMul ? dLeft * dRight
					: op.Code == Operator.BoolDiv ? dLeft / dRight : op.Code == Operator.BoolMod ? dLeft % dRight : Math.Pow(dLeft, dRight);
				return left is double || right is double ? (object)dResult : (float)dResult;
			}
			long l = System.Convert.ToInt64(left), r = System.Convert.ToInt64(right);
			switch (op.Code)
			{
				case Operator.BoolAdd: return l + r;
				case Operator.BoolSub: return l - r;
				case Operator.BoolMul: return l * r;
				case Operator.BoolDiv: return r == 0 ? null : (object)(l / r);
				case Operator.BoolMod: return r == 0 ? null : (object)(l % r);
				default: return null;
			}
		}

		/// <summary>
		/// The value converted to the type: a REAL a float, an LREAL a double, an integer type a long, BOOL whether it is not zero, a string its text;
		/// to any other type the value stays as it is.
		/// </summary>
		private static object Convert(object value, TypeClass to)
		{
			if (value == null)
				return null;
			HostTypeInfo info = new HostTypeInfo();
			if (to == TypeClass.T_REAL)
				return System.Convert.ToSingle(value);
			if (to == TypeClass.T_LREAL)
				return System.Convert.ToDouble(value);
			if (info.IsInteger(to))
				return System.Convert.ToInt64(value);
			if (info.IsBoolean(to))
				return System.Convert.ToDouble(value) != 0;
			if (to == TypeClass.T_STRING || to == TypeClass.T_WSTRING)
				return new HostConverterToIEC(false, false, DisplayMode.Decimal).GetLiteralText(value, to).Trim('\'', '"');
			return value;
		}
	}
}
