/*
 * Rebuilds a function block diagram box after its type text changes. It reads the box's type and
 * instance-name texts, clears its parameters, chooses a KindOfCall, and reshapes the input and
 * output pins to match. Operator types are handled first: their pins are clamped to the operator's
 * limits and the method returns early. Any other type is resolved to a signature, whose POU type
 * decides the call kind and whether an instance-name cell is shown. Pins are then merged with the
 * signature's variables, keeping existing pins by name so they stay in place, and reordered. All
 * edits run between BeginUpdate/BeginCompoundAction and the matching End calls in finally, which
 * also hands focus to a prepared instance-name cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CFCObject;
using KindOfCall = PELTELOR.ElreVia.CFCObject.KindOfCall;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.AutoDeclare;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region Class GfxEdAdapter

	internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
	{
		#region Common changing methods
		/// <summary>Handler for type change of boxes</summary>
		/// <param name="boxId">ID of the box whose type has changed</param>
		/// <param name="bResetPins">Flag defining if the KindOfCall should be reevaluated</param>
		private void HandleBoxTypeChanged(long boxId, bool bResetPins = false)
		{
			// Id of the instance-name cell to start editing. It is set only when an auto instance
			// name is proposed, and is consumed after EndUpdate in the finally block.
			long? idFocusCellAfter = null;
			try
			{
				// The early returns below still pass through the finally block, so the compound
				// action and the update are closed on every path.
				BeginUpdate(true);
				// Open a new compound action and make sure it is closed at the end
				Host.BeginCompoundAction();

				ICFCElement element = Host.ImplementationObject.Find(boxId) as ICFCElement;
				Debug.Assert(element != null);
				// Texts holds the input pin texts, then the output pin texts, then the type, then
				// the instance name. With 2 inputs and 1 output, the type is at index 3 and the
				// instance name at 4.
				string sType = ((ICFCText)element.Texts[element.Inputs.Count + element.Outputs.Count]).Text;

				// Remember auto-instance-name
				string sInstName = ((ICFCText)element.Texts[element.Inputs.Count + element.Outputs.Count + 1]).Text;

				// Kill everything
				ClearParameters(boxId, true, true, true);

				// The PLCopen add operator gets its own kind of call only when the compiler is at
				// least 3.4.1.0. Otherwise it falls into the generic operator branch below.
				if (Common.GetOperator(sType) == Operator.PLCopenAdd
					&& APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)4, (ushort)1, (ushort)0))
				{
					// Pins are stripped down to EN/ENO only. EN/ENO is index 0 when EnEno is set,
					// which is why every loop here starts at that offset.
					SetKindOfCall(boxId, KindOfCall.IEC3_PLCopenAdd, true);
					// Remove all inputs
					while (element.Inputs.Count > (element.EnEno ? 1 : 0))
						RemoveInputFromComplexElement(boxId, element.Inputs.Count - 1);
					// and outputs
					while (element.Outputs.Count > (element.EnEno ? 1 : 0))
						RemoveOutputFromComplexElement(boxId, element.Outputs.Count - 1);

					// Reset types and text
					for (int i = (element.EnEno ? 1 : 0); i < element.Inputs.Count; i++)
					{
						ChangeInputTextOfComplexElement(boxId, i, String.Empty);
					}
					for (int i = (element.EnEno ? 1 : 0); i < element.Outputs.Count; i++)
					{
						ChangeOutputTextOfComplexElement(boxId, i, String.Empty);
					}
					// Reset input types
					for (int i = 0; i < element.Inputs.Count; i++)
					{
						// Starts at 0, so the EN input's type is also re-evaluated when EN is
						// present.
						MaybeChangeInputTypeOfComplexElement(boxId, i, false);
					}

					// Reset instance name
					ChangeInstanceTextOfBox(boxId, String.Empty);
					// Returns before any signature lookup; the finally block still closes the
					// compound action.
					return;
				}
				if (Common.GetOperator(sType) != Operator.Standard)
				{
					// Pin limits are compared with the EN/ENO pin added. For example,
					// MaxInputPinCount 2 with EnEno allows 3 inputs, and surplus pins are removed
					// from the end.
					SetKindOfCall(boxId, KindOfCall.Operator);
					// min/max pins must be observed for the operator
					while (element.Inputs.Count > element.MaxInputPinCount + (element.EnEno ? 1 : 0))
						RemoveInputFromComplexElement(boxId, element.Inputs.Count - 1);
					// Missing inputs are appended at the end until the minimum is reached; outputs
					// follow the same rule below.
					while (element.Inputs.Count < element.MinInputPinCount + (element.EnEno ? 1 : 0))
						AddInputToComplexElement(boxId, element.Inputs.Count);
					while (element.Outputs.Count > element.MaxOutputPinCount + (element.EnEno ? 1 : 0))
						RemoveOutputFromComplexElement(boxId, element.Outputs.Count - 1);
					while (element.Outputs.Count < element.MinOutputPinCount + (element.EnEno ? 1 : 0))
						AddOutputToComplexElement(boxId, element.Outputs.Count);


					// Reset types and text
					for (int i = (element.EnEno ? 1 : 0); i < element.Inputs.Count; i++)
					{
						ChangeInputTextOfComplexElement(boxId, i, String.Empty);
					}
					for (int i = (element.EnEno ? 1 : 0); i < element.Outputs.Count; i++)
					{
						ChangeOutputTextOfComplexElement(boxId, i, String.Empty);
					}
					// Reset input types
					for (int i = 0; i < element.Inputs.Count; i++)
					{
						MaybeChangeInputTypeOfComplexElement(boxId, i, false);
					}

					// Reset instance name
					ChangeInstanceTextOfBox(boxId, String.Empty);
					return;
				}

				// Get Signature of the new type
				IEnumerable<ISignature2> thesig = Common.FindSignaturesByName(Host.ProjectHandle, Host.ObjectGuid, sType, true);
				Debug.Assert(thesig != null);

				bool bIgnoreInsNameVar = false;
				// When no signature is found, only the clearing above applies. The kind of call,
				// the pins and the instance name stay as they were.
				if (thesig != null && thesig.Any())
				{
					ISignature2 sig = thesig.First();
					// fbsig supplies the variables that become pins. For a program it is replaced
					// by the parent's signature, and the method branch may replace it with a base
					// method.
					ISignature2 fbsig = sig;
					// Try to find base type
					if (sig.POUType == Operator.Program)
					{
						IPreCompileContext dummy;
						fbsig = Common.FindSignature(sig.ParentObjectGuid, out dummy, false);
						Debug.Assert(fbsig != null);
					}
					// look for auto_instance_name variable
					bool bShowInsNameCell = false;
					// Set only for a call into the current POU. In that case all signature pins
					// are removed instead of merged.
					bool bInsNameVarOut = false;

					switch (sig.POUType)
					{
						case Operator.Program:
							IPreCompileContext ctx;
							ISignature pous = Common.FindSignature(Host.ObjectGuid, out ctx, false);
							// bResetPins forces the else branch. Otherwise the call is local when
							// the parent is the edited object itself, or the parent of the edited
							// object's own signature.
							if (!bResetPins && (fbsig.ObjectGuid == Host.ObjectGuid || (pous != null && pous.ParentObjectGuid == fbsig.ObjectGuid)))
							{
								// Current POU or a method of the current POU -> Check by name
							SetKindOfCall(boxId, KindOfCall.LocalPouColdCall);
								bShowInsNameCell = false;
								bInsNameVarOut = true;
							}
							else
							{
								// The kind is chosen by the parent's POU type, and only a PouRef
								// parent shows the instance-name cell.
								switch (fbsig.POUType)
								{
									case Operator.PouRef:
										SetKindOfCall(boxId, KindOfCall.ActionHotCall);
										bShowInsNameCell = true;
										break;
									case Operator.ActionQualifier:
										SetKindOfCall(boxId, KindOfCall.TransitionCall);
										bShowInsNameCell = false;
										break;
									default:
							SetKindOfCall(boxId, KindOfCall.Unknown);
										bShowInsNameCell = false;
										break;
								}
							}
							break;
						case Operator.Function:
							SetKindOfCall(boxId, KindOfCall.LibFunctionCall);
							bShowInsNameCell = false;
							break;
						case Operator.PouRef:
							SetKindOfCall(boxId, KindOfCall.PouReferenceCall);
							bShowInsNameCell = true;
							break;
						case Operator.Method:
							{
								bShowInsNameCell = true;
								if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)4, (ushort)1, (ushort)0))
								{
									// The upper-cased type text is compared below with the edited
									// POU's name and with names in its base chain.
									string sTextLower = sType.ToUpperInvariant();
									bool bBase = false;
									bool bCurrentPou = false;
									bool bNamed = false;
									bool bTyped = false;
									ISignature2 BaseMethodSig = null;
									ISignature FbSig = null;
									ISignature FbBase = null;
									ISignature PreSig = null;
									IPreCompileContext precomCtx;
									FbSig = Common.FindSignature(sig.ParentObjectGuid, out precomCtx, false);
									Debug.Assert(FbSig != null);
									// PreSig is the edited object's signature. FbBase is its
									// parent, used further down to detect a method inherited from
									// that parent.
									PreSig = Common.FindSignature(Host.ObjectGuid, out precomCtx, false);


									if (PreSig != null)
									{
										FbBase = Common.FindSignature(PreSig.ParentObjectGuid, out precomCtx, false);
									}
									if (PreSig != null && PreSig.POUType == Operator.PouRef)
									{
										// A type text of the form "<edited POU name>.<method>"
										// counts as named when the remainder resolves to the same
										// signature as sig.
										if (sTextLower.Contains(PreSig.Name + "."))
										{
											string sTextWithoutPou = sTextLower.Replace(PreSig.Name + ".", "");
											IEnumerable<ISignature2> thesigs = Common.FindSignaturesByName(Host.ProjectHandle, Host.ObjectGuid, sTextWithoutPou, false);
											Debug.Assert(thesigs != null);

											if (thesigs.Any() && thesigs.First().ObjectGuid == sig.ObjectGuid)
											{
												bNamed = true;
											}
										}

										ISignature2 BasesBase = APEnvironment.LanguageModelMgr.GetBaseSignature(PreSig as ISignature2);
										if (BasesBase != null)
										{
											ISignature BasesBaseSig = BasesBase;
											// Collects the edited POU's whole base chain, nearest
											// base first, before each base is searched for the
											// method.
											LList<ISignature> sigList = new LList<ISignature>();
											while (BasesBaseSig != null)
											{
												sigList.Add(BasesBaseSig);
												BasesBaseSig = APEnvironment.LanguageModelMgr.GetBaseSignature(BasesBaseSig as ISignature2);
											}
											foreach (ISignature currentBasesBase in sigList)
											{
												IEnumerable<ISignature2> thesigs = Common.FindSignaturesByName(Host.ProjectHandle, currentBasesBase.ObjectGuid, sTextLower, true);
												if (thesigs != null && thesigs.Any())
												{
													// Scans the original candidate list for a method
													// whose parent is this base. The first match sets
													// bBase and records it as BaseMethodSig.
													foreach (ISignature2 M in thesig)
													{
														if (M.ParentObjectGuid == currentBasesBase.ObjectGuid)
														{
															bBase = true;
															BaseMethodSig = M;
															break;
														}

													}
												}
												// May set bTyped for this base. The loop stops at
												// the first base that owns the method.
												IsTypeSpecified(sTextLower, currentBasesBase, thesig, sig, ref bTyped);
												if (bBase)
												{
													break;
												}
											}
										}
									}
									else if (PreSig != null && PreSig.POUType == Operator.Method)
									{
										// For an edited method, only the type-specified check
										// against the called method's parent is made.
										IsTypeSpecified(sTextLower, FbSig, thesig, sig, ref bTyped);
									}

									bCurrentPou = FbSig.ObjectGuid == Host.ObjectGuid;
									bool inherited = FbBase != null && FbSig != null && FbBase.ObjectGuid == FbSig.ObjectGuid;
									// The checks run in this order: explicit name or type, then
									// base plus current POU, current POU, base alone, inheritance,
									// and MethodCall otherwise.
									if (bNamed || bTyped)
									{
										SetKindOfCall(boxId, KindOfCall.MethodCall);

									}
									else if (bBase && bCurrentPou)
									{
										SetKindOfCall(boxId, KindOfCall.LocalMethodCall);
									}
									else if (bCurrentPou)
									{
										// bIgnoreInsNameVar makes the instance text a single space
										// instead of the proposed auto name.
										bIgnoreInsNameVar = true;
										SetKindOfCall(boxId, KindOfCall.LocalMethodCall);

									}
									else if (bBase)
									{
										bIgnoreInsNameVar = true;
										SetKindOfCall(boxId, KindOfCall.LocalMethodCall);
										// Pins are then built from the base method's signature
										// instead of sig.
										fbsig = BaseMethodSig;

									}
									else if (inherited)
									{

										// Hiding the instance-name cell makes the code below clear
										// the instance text.
										bShowInsNameCell = false;
										SetKindOfCall(boxId, KindOfCall.LocalMethodCall);

									}
									
									else
									{
										SetKindOfCall(boxId, KindOfCall.MethodCall);
								}
								}
								else
								{
									SetKindOfCall(boxId, KindOfCall.MethodCall);
								}
							}
							break;
						case Operator.ActionQualifier:
							SetKindOfCall(boxId, KindOfCall.ActionCall);
							bShowInsNameCell = false;
							break;
						case Operator.Assign:
							// Assign only raises a debug assertion; no kind of call is set for it.
							System.Diagnostics.Debug.Fail("Not implemented yet.");
							bShowInsNameCell = false;
							break;
						default:
							// handle all unknown cases as there is more than the known ones possible
							SetKindOfCall(boxId, KindOfCall.Unknown);
							bShowInsNameCell = false;
							break;
					}


					// Set inputs and outputs according to the found signature
					LList<IVariable> inOrder = new LList<IVariable>();
					LList<IVariable> outOrder = new LList<IVariable>();

					// With bInsNameVarOut set, everything but EN/ENO is dropped, and inOrder and
					// outOrder stay empty.
					if (bInsNameVarOut)
					{
						// remove all signature inputs
						while (element.Inputs.Count > (element.EnEno ? 1 : 0))
							RemoveInputFromComplexElement(boxId, element.Inputs.Count - 1);
						// and outputs
						while (element.Outputs.Count > (element.EnEno ? 1 : 0))
							RemoveOutputFromComplexElement(boxId, element.Outputs.Count - 1);
					}
					else
					{
						// handle the original signature of functions with VAR_INPUT_EXTENSIBLE
						LDictionary<string, IVariable> oldInputsOrgNames = new LDictionary<string, IVariable>(CaseInsensitiveEqualityComparer.Singleton);		// All inputs of the old signature (and no others)
						// These maps are keyed case-insensitively by original name. After existing
						// pins are matched, the old-input and old-output maps hold only names that
						// still need a new pin.
						LDictionary<string, IVariable> oldOutputsOrgNames = new LDictionary<string, IVariable>(CaseInsensitiveEqualityComparer.Singleton);		// All outputs of the old signature (and no others)
						LDictionary<string, IVariable> newInputConstantsOrgNames = new LDictionary<string, IVariable>(1, CaseInsensitiveEqualityComparer.Singleton);    // All input constants of the new signature (and no others)  
						LDictionary<string, IVariable> newOutputConstantsOrgNames = new LDictionary<string, IVariable>(CaseInsensitiveEqualityComparer.Singleton); // All output constants of the new signature (and no others)  
						// Get both signatures and merge them
						IVariable2[] inandoutofcurpou = Common.LMM4_GetAllVariables(fbsig, true);
						Debug.Assert(inandoutofcurpou != null);
						foreach (IVariable2 var in inandoutofcurpou)
						{
							if (Common.IsHidden(var))
								continue;

							// The flags are tested in the order input, IN_OUT, output, so the
							// first matching flag decides the variable's role.
							if (var.GetFlag(VarFlag.IsInput))		// inputs ...	
							{
								if (fbsig.POUType == Operator.Function || fbsig.POUType == Operator.Method)
								{
									// Constant inputs of functions and methods are extensible: one
									// variable repeats as several pins.
									if (var.HasFlag(VarFlag.IsConstant))
									{
										// Keep types of block input variables if new signature states "VAR_INPUT_EXTENSIBLE { ATTRIBUTE 'extensible'} "
										SetExtensibleInputs(boxId, true, true);										
										int maxVariables = 1;
										newInputConstantsOrgNames[var.OrgName] = var;
										// The repeat count comes from minimal_number, else
										// default_number, else 1. int.TryParse writes 0 on
										// failure, so a non-integer minimal_number with no
										// default_number gives zero repeats.
										if (!var.HasAttribute(Common.ST_MINIMAL_NUMBER)
											|| !int.TryParse(var.GetAttributeValue(Common.ST_MINIMAL_NUMBER), out maxVariables))
										{	
											// Read the default value ({ATTRIBUTE 'default_number' := '4'}) if there is no attribute minimal_number with an integer value                                         
											if (var.HasAttribute(Common.ST_DEFAULT_NUMBER))
											{
												int.TryParse(var.GetAttributeValue(Common.ST_DEFAULT_NUMBER), out maxVariables);
											}    
										}
										// For example, minimal_number 3 adds the variable three
										// times to inOrder, while its map entry is stored only
										// once.
										for (int index = 0; index < maxVariables; index++)
										{ 
											oldInputsOrgNames[var.OrgName] = var;
											inOrder.Add(var);   
										}
										continue;
									}
								}

								// For a PouRef, inputs flagged Constant are kept out of inOrder,
								// so they get no pin here.
								if (fbsig.POUType != Operator.PouRef || !var.GetFlag(VarFlag.Constant))
								{
									oldInputsOrgNames[var.OrgName] = var;
									inOrder.Add(var);    
								}
								else
								{
									newOutputConstantsOrgNames[var.OrgName] = var;
								}       
							}
							else if (var.GetFlag(VarFlag.IsInOut))     // ...and IN_OUT variables
							{
								oldInputsOrgNames[var.OrgName] = var;
								inOrder.Add(var);
							}
							else if (var.GetFlag(VarFlag.IsOutput))       // ... and outputs
							{
								oldOutputsOrgNames[var.OrgName] = var;
								outOrder.Add(var);
							}
						}

						//delete old pins which are not part of the new signature.
						//Existing pins are kept and their type is changed to the one found in the new signature
						//changing type of existing pins is important to retain the physical order in PTF.
						for (int index = element.Inputs.Count - 1; index >= (element.EnEno ? 1 : 0); index--)
						{
							// Walks backwards so that removing a pin does not shift pins not yet
							// visited. The pin's text at Texts[index] is matched against variable
							// names.
							string sPinName = ((ICFCText)element.Texts[index]).Text;
							if (newInputConstantsOrgNames.ContainsKey(sPinName))
							{
								IVariable newPinSig = newInputConstantsOrgNames[sPinName];
								// A kept pin gets the new type in place, so it keeps its position.
								// Removing its name from the map marks it as already served.
								MaybeChangeInputTypeOfComplexElement(boxId, index, newPinSig.GetFlag(VarFlag.IsInOut), true, true);
								MaybeChangeProcessInputValueOfComplexElement(boxId, index, true);
								oldInputsOrgNames.Remove(sPinName);
							}
							else if (oldInputsOrgNames.ContainsKey(sPinName))
							{
								IVariable newPinSig = oldInputsOrgNames[sPinName];
								MaybeChangeInputTypeOfComplexElement(boxId, index, newPinSig.GetFlag(VarFlag.IsInOut), true, false);
								MaybeChangeProcessInputValueOfComplexElement(boxId, index, true);
								oldInputsOrgNames.Remove(sPinName);

							}
							else
							{
								RemoveInputFromComplexElement(boxId, index);
							}
						}
						// add all new signature variables to the input order
						// if the pin name is not present on the added pin
						// otherwise add the pin with the new type info
					
						List<string> alreadyCopied = new List<string>();
						// Names that are also inputs of the refactoring context's old signature
						// are skipped below and get no new pin.
						foreach (KeyValuePair<string, IVariable> kvp in oldInputsOrgNames)
						{
							if (RefactoringUpdatePinsContext != null
								&& RefactoringUpdatePinsContext.OldSignature != null
								&& RefactoringUpdatePinsContext.OldSignature.AllInputs.Any(p => p.OrgName.Equals(kvp.Key, StringComparison.InvariantCultureIgnoreCase)))
							{
								alreadyCopied.Add(kvp.Key);
							}
						}
						// cc is the position in inOrder, so new pins are inserted at their
						// signature position. For signature A, B, C with existing pin B: A goes to
						// 0, B is skipped, C goes to 2 (each plus 1 with EN).
						int cc = 0;
						foreach (IVariable variable in inOrder)
						{
							if (alreadyCopied.Any(p => p.Equals(variable.OrgName, StringComparison.InvariantCultureIgnoreCase)))
							{
								continue;
							}
							if (oldInputsOrgNames.ContainsKey(variable.OrgName))
							{
								// The key stays in the map, so each repetition of an extensible
								// input inserts its own pin.
								AddInputToComplexElement(boxId, cc + (element.EnEno ? 1 : 0), variable.GetFlag(VarFlag.IsInOut), true, newInputConstantsOrgNames.ContainsKey(variable.OrgName));
								ChangeInputTextOfComplexElement(boxId, cc + (element.EnEno ? 1 : 0), variable.OrgName, true, true);
							}
							cc++;
						}

						// remove all old outputs which are not part of the new signature
						cc = 0;
						for (int index = element.Outputs.Count - 1; index >= (element.EnEno ? 1 : 0); index--)
						{
							// Output texts come after all input texts, hence the Inputs.Count
							// offset.
							string sPinName = ((ICFCText)element.Texts[element.Inputs.Count + index]).Text;
							if (oldOutputsOrgNames.ContainsKey(sPinName))
							{
								oldOutputsOrgNames.Remove(sPinName);
							}
							else
							{
								RemoveOutputFromComplexElement(boxId, index);                              
							}
						}

						// add all new signature outputs
					
						alreadyCopied = new List<string>();
						foreach (KeyValuePair<string, IVariable> kvp in oldOutputsOrgNames)
						{
							if (RefactoringUpdatePinsContext != null
								&& RefactoringUpdatePinsContext.OldSignature != null
								&& RefactoringUpdatePinsContext.OldSignature.Outputs.Any(p => p.OrgName.Equals(kvp.Key, StringComparison.InvariantCultureIgnoreCase)))
							{
								alreadyCopied.Add(kvp.Key);
							}
						}
						// New outputs are inserted by position in the same way, using outOrder.
						foreach (IVariable variable in outOrder)
						{
							if (alreadyCopied.Any(p => p.Equals(variable.OrgName, StringComparison.InvariantCultureIgnoreCase)))
							{
								continue;
							}
							if (oldOutputsOrgNames.ContainsKey(variable.OrgName))
							{
								AddOutputToComplexElement(boxId, cc + (element.EnEno ? 1 : 0), true);
								ChangeOutputTextOfComplexElement(boxId, cc + (element.EnEno ? 1 : 0), variable.OrgName, true, true);
							}
							cc++;
						}
					}

					// Set input types
					var fullSignature = inOrder?.ToArray() ?? fbsig.AllInputs;
					// Runs backwards so that removing the pin at i + offset leaves lower indices
					// valid.
					for (int i = fullSignature.Length - 1; i >= 0; i--)
					{
						if (fbsig.POUType == Operator.PouRef)
						{
							// For a PouRef, inputs with the input_constant attribute become box
							// parameters and lose their pin.
							if (fullSignature[i].HasAttribute("input_constant"))
							{
								var inVar = Common.GetParameterFromSignature(null, fullSignature[i]);
								Debug.Assert(inVar != null);
								if (inVar != null)
								{
									AddParameter(boxId, inVar, false);
									int offset = (element.EnEno ? 1 : 0);
									int index = i + offset;
									if (element.Inputs.Count > index)
									{
										RemoveInputFromComplexElement(boxId, index);
									}
								}

							}
						}
					}

					// Brings the pins into the order given by inOrder and outOrder.
					ReorderPinsAccordinglySignature(element, inOrder, outOrder);

					// Instance name
					if (bShowInsNameCell && Host is CFCEditor && !(Host as CFCEditor).IsExcludedFromBuild)
					{
						// Only a blank remembered name is replaced; a non-blank one is left
						// untouched.
						if (sInstName == null || sInstName.Trim().Length == 0)
						{
							// "???" remains the name when FB auto naming is disabled.
							string instName = "???";
							IAutoNameServiceProvider autoProv = APEnvironment.CreateAutoNameServiceProvider();
							Debug.Assert(autoProv != null);
							if (SmartCodingOptionsHelper.EnableFBAutoName)
							{
								// If there is an auto_instance_name we have to take it
								instName = autoProv.AutoNameSerice.GetNameProposal(Host.ProjectHandle, Host.ObjectGuid, sType);
							}                                              
							// AutoTextPrepared marks the cell's text as a proposal. The cell's id
							// is kept so editing starts only after EndUpdate.
							ChangeInstanceTextOfBox(boxId, bIgnoreInsNameVar ? " " : instName, true);
							GfxCell c = GetCellForItem(((ICFCText)element.Texts[element.Inputs.Count + element.Outputs.Count + 1]).Id);
							if (c != null && c is CFCSynEdTextCell)
							{
								(c as CFCSynEdTextCell).AutoTextPrepared = true;
								idFocusCellAfter = (c as CFCSynEdTextCell).ItemId;
							}
							// Remember last auto name
							if (Host is CFCEditor)
							{
								(Host as CFCEditor).LastAutoName = instName;
							}
						}
					}
					else
					{
						// The instance text is cleared when no instance-name cell is shown, or the
						// host is not a CFCEditor, or it is excluded from build.
						sInstName = string.Empty;
						ChangeInstanceTextOfBox(boxId, sInstName);
					}
				}
			}
			finally
			{
				// Close a new compound action and make sure it is closed at the end
				Host.EndCompoundAction();

				// The update is ended before focusing, and the cell is looked up again by id after
				// it.
				EndUpdate(true);

				// Set the focus cell only after ReadFromImpl is invoked
				if (idFocusCellAfter != null)
				{
					// Editing begins only if the id still maps to a text cell after the update.
					CFCSynEdTextCell c = GetCellForItem(idFocusCellAfter.Value) as CFCSynEdTextCell;
					if (c != null)
					{
						c.AutoTextPrepared = true;
						c.BeginEdit();
					}
				}
			}
		}
		#endregion	// Common changing methods
	}

	#endregion
}
