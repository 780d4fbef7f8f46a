/*
 * Runs once over the IL lines, carrying the current result as an expression string and writing
 * text only for store, set, reset, jump, return and call lines. A result not stored before an
 * unconditional jump, return or call, or at the end, is assigned to an implicit variable named
 * from the line or network id. With bEmbedPositions each line's statements start with a {p ...}
 * position marker.
 */
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// The ST of the IL lines of a network: the current result of IL is carried as an expression, and each line that stores,
	/// jumps, returns or calls writes its statement. A parenthesis opens a new current result that the closing line combines
	/// with the outer one.
	/// </summary>
	internal class AdapterILCode : IAdapterILCode
	{
		/// <summary>
		/// IL operators written infix in ST, e.g. ADD becomes +; Combine writes any other operator
		/// as a call.
		/// </summary>
		private static readonly Dictionary<string, string> s_infix = new Dictionary<string, string>
		{
			{ "AND", "AND" }, { "OR", "OR" }, { "XOR", "XOR" }, { "ADD", "+" }, { "SUB", "-" }, { "MUL", "*" }, { "DIV", "/" },
			{ "MOD", "MOD" }, { "GT", ">" }, { "GE", ">=" }, { "EQ", "=" }, { "NE", "<>" }, { "LE", "<=" }, { "LT", "<" },
		};

		/// <summary>
		/// The implicit variables of the IL lines.
		/// </summary>
		internal IList<ImplicitVariable> GetImplicitVariables(INetworkWithIL network)
		{
			return new NWLImplicitVariablesGenerator(network, null).Vars.List;
		}

		public string GetImplementationSnippetFromIL(INetworkWithIL network, bool bEmbedPositions, bool bReportErrors)
		{
			StringBuilder sb = new StringBuilder();
			Stack<KeyValuePair<string, string>> stack = new Stack<KeyValuePair<string, string>>();
			string stResult = null;
			bool bStored = false;
			for (int i = 0; i < network.ILLineCount; i++)
			{
				IILStatement line = network.GetILLine(i);
				// Trimmed and upper-cased, so ld and LD match; a null operator becomes empty.
				string stOperator = (line.Operator ?? string.Empty).Trim().ToUpperInvariant();
				string stOperand = line.Operand != null && line.Operand.OperandExpr != null ? line.Operand.OperandExpr.Trim() : string.Empty;
				string stPrefix = bEmbedPositions ? "{p " + NWLElementPosition.Combine(line.Id, NWLElementPosition.AllOnelineDefault) + "}" : string.Empty;
				// Closing is checked first: after LD a, AND( b, OR c, then ), the popped pair
				// gives a AND (b OR c). An unmatched ) falls through to the switch.
				if (stOperator.Length == 0 && line.PreFix == ")" && stack.Count > 0)
				{
					KeyValuePair<string, string> outer = stack.Pop();
					stResult = Combine(outer.Value, outer.Key, "(" + stResult + ")");
					continue;
				}
				if (line.PreFix == "(")
				{
					// Only the operator is saved; the operand starts the inner result.
					stack.Push(new KeyValuePair<string, string>(stOperator, stResult));
					stResult = stOperand;
					continue;
				}
				switch (stOperator)
				{
					case "":
						break;
					case "LD":
						stResult = stOperand;
						// A load starts a fresh, unstored result.
						bStored = false;
						break;
					case "LDN":
						stResult = "NOT " + stOperand;
						bStored = false;
						break;
					case "NOT":
						stResult = "NOT (" + stResult + ")";
						break;
					case "ST":
					case "STN":
						// E.g. result a AND b with STN q writes q := NOT (a AND b); the result
						// stays for further stores.
						sb.Append(stPrefix + stOperand + " := " + (stOperator == "STN" ? "NOT (" + stResult + ")" : stResult) + ";\r\n");
						bStored = true;
						break;
					case "S":
					case "R":
						sb.Append(stPrefix + stOperand + " " + stOperator + "= " + stResult + ";\r\n");
						bStored = true;
						break;
					case "JMP":
					case "RET":
					case "CAL":
						// An unstored result is kept in the line's implicit variable before
						// control leaves.
						if (stResult != null && !bStored)
							sb.Append(stPrefix + ImplVarList.GetImplicitVariableName(null, line.Id, 0) + " := " + stResult + ";\r\n");
						sb.Append(stPrefix + Statement(stOperator, stOperand) + ";\r\n");
						stResult = null;
						break;
					case "JMPC":
					case "JMPCN":
					case "RETC":
					case "RETCN":
					case "CALC":
					case "CALCN":
						// E.g. JMPCN L on result x writes IF NOT (x) THEN JMP L; END_IF; the first
						// three letters name the statement.
						string stCondition = stOperator.EndsWith("CN") ? "NOT (" + stResult + ")" : stResult;
						sb.Append(stPrefix + "IF " + stCondition + " THEN\r\n\t" + Statement(stOperator.Substring(0, 3), stOperand) + ";\r\nEND_IF;\r\n");
						stResult = null;
						break;
					default:
						// A trailing N negates only when the rest is infix: ANDN b on x gives x
						// AND NOT b, but MIN b gives MIN(x, b).
						bool bNegated = stOperator.Length > 2 && stOperator.EndsWith("N") && s_infix.ContainsKey(stOperator.Substring(0, stOperator.Length - 1));
						string stOp = bNegated ? stOperator.Substring(0, stOperator.Length - 1) : stOperator;
						stResult = Combine(stResult, stOp, bNegated ? "NOT " + stOperand : stOperand);
						break;
				}
			}
			// A result left after the last line goes to the network's implicit variable.
			if (stResult != null && !bStored)
				sb.Append(ImplVarList.GetImplicitVariableName(null, network.Id, 0) + " := " + stResult + ";\r\n");
			return sb.ToString();
		}

		private static string Statement(string stOperator, string stOperand)
		{
			switch (stOperator)
			{
				case "JMP": return "JMP " + stOperand;
				case "RET": return "RETURN";
				// E.g. fb becomes fb(), while fb(IN := x) is kept as written.
				default: return stOperand.EndsWith(")") ? stOperand : stOperand + "()";
			}
		}

		/// <summary>
		/// The current result with an operator of IL and its operand applied: an ST operator between them, another name as a call.
		/// </summary>
		private static string Combine(string stResult, string stOperator, string stOperand)
		{
			string stInfix;
			if (s_infix.TryGetValue(stOperator, out stInfix))
				return stResult + " " + stInfix + " " + stOperand;
			// E.g. SEL on x with y gives SEL(x, y); an empty operand gives SEL(x).
			return stOperator + "(" + stResult + (string.IsNullOrEmpty(stOperand) ? string.Empty : ", " + stOperand) + ")";
		}
	}
}
