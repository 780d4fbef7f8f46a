using System;
using System.Linq;
using System.Xml;
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Rules on boxes that the network code generators share: which boxes are called like
	/// operators, where EN, ENO and the main output are, and the compiler versions that decide them.
	/// </summary>
	internal static class Common
	{
		/// <summary>
		/// Part of the name of the combined EN/ENO implicit variable of a box, as ImplVarList names it.
		/// </summary>
		internal const string EnEno = "__ENENO";

		/// <summary>
		/// The local ids the power rails of an LD body keep: below every id the networks get.
		/// </summary>
		internal const ulong ReservedIdLeftPowerRail = 0uL;

		internal const ulong ReservedIdRightPowerRail = 1uL;

		private const string PLCopenXMLDataPrefix = "http://www.3s-software.com/plcopenxml/";

		private const string ParallelBranchDataName = "http://www.3s-software.com/plcopenxml/ldparallelbranch";

		private static readonly OperatorInfo[] s_operators =
		{
			new OperatorInfo("ADD", Operator.ADD), new OperatorInfo("SUB", Operator.SUB), new OperatorInfo("MUL", Operator.MUL),
			new OperatorInfo("DIV", Operator.DIV), new OperatorInfo("MOD", Operator.MOD), new OperatorInfo("EXPT", Operator.EXPT),
			new OperatorInfo("AND", Operator.AND), new OperatorInfo("OR", Operator.OR), new OperatorInfo("XOR", Operator.XOR),
			new OperatorInfo("NOT", Operator.NOT), new OperatorInfo("AND_THEN", Operator.AndThen), new OperatorInfo("OR_ELSE", Operator.OrElse),
			new OperatorInfo("GT", Operator.GT), new OperatorInfo("GE", Operator.GE), new OperatorInfo("EQ", Operator.EQ),
			new OperatorInfo("NE", Operator.NE), new OperatorInfo("LE", Operator.LE), new OperatorInfo("LT", Operator.LT),
			new OperatorInfo("MOVE", Operator.Move), new OperatorInfo("SEL", Operator.SEL), new OperatorInfo("MUX", Operator.MUX),
			new OperatorInfo("MAX", Operator.MAX), new OperatorInfo("MIN", Operator.MIN), new OperatorInfo("LIMIT", Operator.LIMIT),
			new OperatorInfo("SHL", Operator.SHL), new OperatorInfo("SHR", Operator.SHR), new OperatorInfo("ROL", Operator.ROL),
			new OperatorInfo("ROR", Operator.ROR),
		};

		private static readonly string[] s_comparisons = { "GT", "GE", "EQ", "NE", "LE", "LT" };

		/// <summary>
		/// The operator a box type names, or null when the box calls a function or block.
		/// </summary>
		internal static OperatorInfo GetOperator(IBoxTreeBox ibtb)
		{
			string stBoxType = (ibtb.BoxType ?? string.Empty).Trim().ToUpperInvariant();
			return s_operators.FirstOrDefault(op => op.Name == stBoxType);
		}

		/// <summary>
		/// The language-model operator of an operator name; None when the name is no operator.
		/// </summary>
		internal static Operator GetOperator(string stBoxName)
		{
			string stName = (stBoxName ?? string.Empty).Trim().ToUpperInvariant();
			OperatorInfo info = s_operators.FirstOrDefault(op => op.Name == stName);
			return info != null ? info.Operator : Operator.None;
		}

		/// <summary>
		/// A box is called like an operator when no instance is given for it and it is not a call
		/// of a function block, method or super implementation.
		/// </summary>
		internal static bool OperatorLikeCall(IBoxTreeBox ibtb)
		{
			if (ibtb.Instance != null && !string.IsNullOrEmpty(ibtb.Instance.OperandExpr) && ibtb.Instance.OperandExpr.Trim().Length > 0)
				return false;
			switch (ibtb.CallType)
			{
				case Operator.FBCall:
				case Operator.Call:
				case Operator.InstanceCall:
				case Operator.CallMethod:
				case Operator.CallMethodWithoutBlock:
				case Operator.SuperCall:
				case Operator.SuperMethodCall:
					return false;
				default:
					return true;
			}
		}

		internal static bool IsComparisonOperator(IBoxTreeBox ibtb)
		{
			return s_comparisons.Contains((ibtb.BoxType ?? string.Empty).Trim().ToUpperInvariant());
		}

		internal static bool IsShortCircuitingOperator(IBoxTreeBox ibtb)
		{
			OperatorInfo info = GetOperator(ibtb);
			return info != null && (info.Operator == Operator.AndThen || info.Operator == Operator.OrElse);
		}

		/// <summary>
		/// A method of the POU itself is called without an instance, by the method's name.
		/// </summary>
		internal static bool IsLocalMethodCall(IBoxTreeBox ibtb)
		{
			return ibtb.CallType == Operator.CallMethodWithoutBlock;
		}

		/// <summary>
		/// EN is given by the box's property, else by a first input parameter named "EN".
		/// </summary>
		internal static bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
		{
			IBoxTreeBox5 ibtb5 = ibtb as IBoxTreeBox5;
			if (ibtb5 != null && ibtb5.En.HasValue)
				return ibtb5.En.Value;
			string[] names = ibtb.InputParams != null ? ibtb.InputParams.Names : null;
			return names != null && names.Length >= 1 && names[0] == "EN";
		}

		/// <summary>
		/// ENO is given by the box's property, else by a first output parameter named "ENO".
		/// </summary>
		internal static bool GetEnoByPropertyOrParam(IBoxTreeBox ibtb)
		{
			IBoxTreeBox5 ibtb5 = ibtb as IBoxTreeBox5;
			if (ibtb5 != null && ibtb5.Eno.HasValue)
				return ibtb5.Eno.Value;
			string[] names = ibtb.OutputParams != null ? ibtb.OutputParams.Names : null;
			return names != null && names.Length >= 1 && names[0] == "ENO";
		}

		/// <summary>
		/// The output pin that carries the box's own value: the first output parameter without a
		/// name; else (an operator, or a function block's first output) the first pin after ENO.
		/// </summary>
		internal static int? GetBoxMainOutputIndex(IBoxTreeBox ibtb)
		{
			int nOutputs = ibtb.Outputs != null && ibtb.Outputs.List != null ? ibtb.Outputs.List.Length : 0;
			string[] names = ibtb.OutputParams != null ? ibtb.OutputParams.Names : null;
			if (names != null)
			{
				for (int i = 0; i < names.Length && i < nOutputs; i++)
				{
					if (string.IsNullOrEmpty(names[i]))
						return i;
				}
			}
			int nIndex = GetEnoByPropertyOrParam(ibtb) ? 1 : 0;
			return nIndex < nOutputs ? nIndex : (int?)null;
		}

		/// <summary>
		/// True when the box gives its value to no output: none at all, a single unconnected one,
		/// or (new rule) only unconnected ones.
		/// </summary>
		internal static bool IsEmptyOperand(IOperand[] outputs, bool bAllUnconnected)
		{
			if (outputs == null || outputs.Length == 0)
				return true;
			if (outputs.Length == 1 && outputs[0] == null)
				return true;
			return bAllUnconnected && outputs.All(op => op == null);
		}

		/// <summary>
		/// The PLCopenXML modifiers of an item's flags: negation, rising or falling edge, set or reset.
		/// </summary>
		internal static void GetFlags(IFlags flags, out bool bNegated, out EdgeModifier edge, out StorageModifier storage)
		{
			bNegated = flags != null && flags.Negation;
			edge = flags == null ? EdgeModifier.None : flags.Rtrig ? EdgeModifier.Rising : flags.Ftrig ? EdgeModifier.Falling : EdgeModifier.None;
			storage = flags == null ? StorageModifier.None : flags.Set ? StorageModifier.Set : flags.Reset ? StorageModifier.Reset : StorageModifier.None;
		}

		/// <summary>
		/// A body this product exported carries its own additional data.
		/// </summary>
		internal static bool ElreviaBasedOrigin(XmlElement element)
		{
			foreach (XmlElement data in element.GetElementsByTagName("data"))
			{
				if (data.GetAttribute("name").StartsWith(PLCopenXMLDataPrefix, StringComparison.Ordinal))
					return true;
			}
			return false;
		}

		/// <summary>
		/// An LD parallel branch is written as a vendor element that carries the branch's data.
		/// </summary>
		internal static bool IsParallelBranch(GraphicalObjectBase gob)
		{
			VendorElement ve = gob as VendorElement;
			return ve != null && ve.AddData != null && ve.AddData[ParallelBranchDataName] != null;
		}

		/// <summary>
		/// The compiler versions that declare EN helper variables: 3.4.5.40 up to 3.5, and 3.5.2.0 on.
		/// </summary>
		internal static bool CompilerVersionInVersionsRangeB()
		{
			ICompilerVersionManager6 versions = APEnvironment.CompilerVersionMgr;
			return versions.CompilerVersionGreaterEq(3, 5, 2, 0)
				|| (versions.CompilerVersionGreaterEq(3, 4, 5, 40) && !versions.CompilerVersionGreaterEq(3, 5, 0, 0));
		}
	}
}
