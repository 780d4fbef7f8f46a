// Stands in for the host framework's TypeProvider of the NWL object: tells whether an operand is BOOL (a literal, a variable the POU
// declares as BOOL, or, precisely, one that feeds a BOOL pin of a box) and whether a box is drawn wired (an AND/OR of BOOLs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
	public class TypeProvider
	{
		private readonly Dictionary<string, string> _declared = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly HashSet<IOperand> _booleanPins = new HashSet<IOperand>();

		/// <summary>
		/// Reads the variables the object's declaration gives ("a, b : BOOL;").
		/// </summary>
		public void Initialize(int nProjectHandle, Guid objectGuid)
		{
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			IMetaObject meta = objectMgr.GetObjectToRead(nProjectHandle, objectGuid);
			PELTELOR.ElreVia.POUObject.IPOUObject pou = meta != null ? meta.Object as PELTELOR.ElreVia.POUObject.IPOUObject : null;
			PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject decl = pou != null ? pou.Interface as PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject : null;
			if (decl == null || decl.TextDocument == null)
				return;
			foreach (Match match in Regex.Matches(decl.TextDocument.Text ?? string.Empty, @"([A-Za-z_][\w\s,]*?)\s*:\s*([A-Za-z_]\w*)"))
			{
				foreach (string stName in match.Groups[1].Value.Split(',').Select(n => n.Trim()).Where(n => n.Length > 0))
					_declared[stName] = match.Groups[2].Value.ToUpperInvariant();
			}
		}

		/// <summary>
		/// The operand feeds a BOOL pin of a box.
		/// </summary>
		public void SetBooleanPin(IOperand operand)
		{
			_booleanPins.Add(operand);
		}

		public bool IsBoolean(IOperand operand, TypeHandlingMode mode)
		{
			string stExpr = (operand.OperandExpr ?? string.Empty).Trim();
			if (stExpr.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || stExpr.Equals("FALSE", StringComparison.OrdinalIgnoreCase))
				return true;
			string stType;
			if (_declared.TryGetValue(stExpr, out stType))
				return stType == "BOOL";
			return mode == TypeHandlingMode.Precise && _booleanPins.Contains(operand);
		}

		/// <summary>
		/// A box is drawn wired when it is an AND or OR box without EN/ENO whose inputs are all BOOL operands or wired boxes.
		/// </summary>
		public bool Wired(IBoxTreeBox ibtb, NWLDisplayMode displayMode, TypeHandlingMode mode, bool bRecursive, object context)
		{
			string stType = (ibtb.BoxType ?? string.Empty).Trim().ToUpperInvariant();
			if (stType != "AND" && stType != "OR")
				return false;
			IBoxTreeBox5 ibtb5 = ibtb as IBoxTreeBox5;
			if (ibtb5 != null && (ibtb5.En == true || ibtb5.Eno == true))
				return false;
			return ibtb.InputItemList.All(input =>
				(input is IBoxTreeOperand && IsBoolean(((IBoxTreeOperand)input).Operand, mode))
				|| (bRecursive && input is IBoxTreeBox && Wired((IBoxTreeBox)input, displayMode, mode, bRecursive, context))
				|| input is IBoxTreeParallel);
		}
	}
}
