/*
 * Reacts to a changed signature text on a box by finding the named signature and updating each box
 * input pin that names a declared input or in-out variable.
 */
using System;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor {
	internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel {
		private void HandleInputTextChanged (long boxId) {
			try {
				// Ended in the finally block, so the early return below still closes both the
				// update and the compound action.
				BeginUpdate(true);
				Host.BeginCompoundAction();

				var node = Host.ImplementationObject.Find(boxId) as ICFCElement;
				Debug.Assert(node != null);
				// Texts lists inputs, then outputs, then the signature text: with 2 inputs and 1
				// output it sits at index 3.
				var signatureString = ((ICFCText)node.Texts [node.Inputs.Count + node.Outputs.Count]).Text;
				var objectName = ((ICFCText)node.Texts [node.Inputs.Count + node.Outputs.Count + 1]).Text;

				var scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(signatureString, false, false, false, false);
				Debug.Assert(scanner != null);
				IToken errOk;
				// An error token in the signature text leaves the box unchanged.
				if (scanner.Match(TokenType.Error, true, out errOk) >= 0) {
					return;
				}

				// search signature with the specified name
				var signatures = Common.FindSignaturesByName(Host.ProjectHandle, Host.ObjectGuid, signatureString, true);
				Debug.Assert(signatures != null);
				if (signatures.Any()) {
					var firstsig = signatures.First();
					var signature = firstsig;
					// Actions take their inputs from the parent object's signature.
					if (firstsig.POUType == Operator.Action) {
						IPreCompileContext pContext;
						signature = Common.FindSignature(firstsig.ParentObjectGuid, out pContext, true);
						Debug.Assert(signature != null);
					}

					// Case-insensitive keys let pin text match OrgName regardless of case.
					var varSet = new LDictionary <string, IVariable> (CaseInsensitiveEqualityComparer.Singleton);

					var vars = Common.LMM4_GetAllVariables (signature, true);
					Debug.Assert (vars != null);
					foreach (var v in vars) {
						if (v.GetFlag(VarFlag.Input) || v.GetFlag(VarFlag.InOut)) {
							varSet [v.OrgName] = v;
						}
					}

					// With EnEno, index 0 is skipped: 3 inputs visit indexes 2 and 1.
					for (var i = node.Inputs.Count - 1; i >= (node.EnEno ? 1 : 0); i--) {
						var text = ((ICFCText)node.Texts [i]).Text;
						if (varSet.ContainsKey (text)) {
							var decl = varSet[text];
							MaybeChangeInputTypeOfComplexElement(boxId, i, decl.GetFlag (VarFlag.InOut), true, decl.GetFlag (VarFlag.Pointer));
						}
					}
				}
			} finally {
				Host.EndCompoundAction();
				EndUpdate(true);
			}
		}
	}
}
