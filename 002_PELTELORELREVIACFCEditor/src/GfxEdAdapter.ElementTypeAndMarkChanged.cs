/*
 * Keeps CFC composer and selector boxes, and connection marks, in step with a change to their type
 * or name text. When a composer's or selector's type text changes, a handler looks up the
 * signature for that type name. It removes pins whose variables are gone and inserts new pins at
 * their signature positions, all inside one update block and compound host action.
 * ReorderPinsAccordinglySignature moves existing pin texts into a given order. Renaming a source
 * or sink connection mark carries the new name to its partner marks, locally through
 * ChangeTextAction or, for marks routed across editors, by editing the other editors' objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Linq;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ControlsContrib;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCEditor
{
    #region class GfxEdAdapter

    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
    {
        #region "Interface implementations"
        /// <summary>
        /// Moves a composer's or selector's existing input and output texts so their order matches
        /// allInputs and allOutputs, using MoveInputOrOutputOfComplexElement. Pins missing from
        /// those lists, or already in place, are left where they are. Parameter-backed inputs are
        /// dropped from the input name list before indices are compared. When EnEno is set, a null
        /// placeholder at the front of both lists makes index 0 count as the EN slot; the
        /// placeholder put into the caller's allOutputs is removed again at the end.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Too risky")]
        private void ReorderPinsAccordinglySignature(ICFCElement box, LList<IVariable> allInputs, LList<IVariable> allOutputs)
        {
            // box is a composer or selector!
            // reorder inputs/outputs of the given box using editor features
            // using editor features, because only they update the connections
            // and preserve constantInputs

            // list of constant inputs that will remain invisible after reordering
            var constantInputs = new List<string>();

            // if EN and ENO specified -> first filled ConectionPoint is for input variable
            // because there no output are visible
            // so these points should be ignored while reordering 'visible' pins
            // for more info go to method HandleComposerTypeChanged
            int pinsOffest = (box.EnEno ? 1 : 0);

            // get constant inputs from parameters to preserve their positions in name list
            // (in EN/ENO list (gas) they are not filled also!!)
            var pinElement = box as ICFCElement4;
            if ((pinElement != null) && (pinElement.Parameters.Count > 0))
            {
                var icfcImplObj = box.OwningList.Owner as ICFCImplementationObject;
                if (icfcImplObj != null)
                {
                    // The parameter items are resolved by id through the owning implementation
                    // object, and only those that resolve to ICFCParameter contribute their
                    // upper-cased identifiers.
                    var icfcParams = new ICFCItem[pinElement.Parameters.Count];
                    pinElement.Parameters.CopyTo(icfcParams, 0);
                    constantInputs = icfcParams.Select(param => icfcImplObj.Find(param.Id)).OfType<ICFCParameter>().Select(param => param.Identifier.ToUpper()).ToList();
                }
            }

            // Null entries and constant inputs are filtered out here, so indexInAll below counts
            // only visible named inputs.
            var boxInputNames = allInputs.Where(i => (i != null) && !constantInputs.Contains(i.Name)).Select(i => i.Name).ToList();
            if (box.EnEno)
            {
                allOutputs.Insert(0, null);
                boxInputNames.Insert(0, null);
            }

            // using box inputs and outputs and not 'allInputs, allOutputs'
            // because names are changed, but pins are unchanged
            // then in allInputs/Outputs are some names not in box inputs/outputs
            // and trying to operate with not existing data
            var stBoxInputs = box.Texts.Cast<ICFCText>().Select(e => e.Text).Take(box.Inputs.Count).ToArray();
            // Texts hold the inputs first and then the outputs: 2 inputs and 3 outputs give
            // stBoxInputs = Texts[0..1] and stBoxOutputs = Texts[2..4]. Both arrays are snapshots
            // taken before any move.
            var stBoxOutputs = box.Texts.Cast<ICFCText>().Select(e => e.Text).Skip(box.Inputs.Count).Take(box.Outputs.Count).ToArray();
            // Starting at pinsOffest means the EN slot is never moved.
            for (var i = pinsOffest; i < stBoxInputs.Length; i++)
            {
                var stBoxInputName = stBoxInputs[i];
                var indexInAll = boxInputNames.FindIndex(v => (v != null) && v.Equals(stBoxInputName, StringComparison.OrdinalIgnoreCase));
                // The current position is recomputed from the live Texts on every pass, because
                // each earlier move shifts them; IndexOf searches inputs and outputs alike and
                // compares case-sensitively.
                var indexInBox = box.Texts.Cast<ICFCText>().Select(e => e.Text).ToList().IndexOf(stBoxInputName);
                // Skips a name that was not found (FindIndex returns -1, which is below
                // pinsOffest), a pin already at its target, and a target at or beyond the last
                // text index. Example: inputs [A,B,C], 2 outputs (Texts.Count 5) and boxInputNames
                // [B,A,C]: A has indexInAll 1 and indexInBox 0, so it is moved before the text now
                // at index 1.
                if ((indexInAll < pinsOffest) || (indexInAll == indexInBox) || (indexInAll >= box.Texts.Count - 1)) continue; // not or already correct

                // move
                var templateText = (ICFCText)box.Texts[indexInBox];
                var insertBefore = box.Texts[indexInAll].Id;
                var last = false;
                // A target in the last input slot has no following input text to insert before, so
                // -1 with last = true appends the text after the inputs; with 3 inputs this is
                // indexInAll 2.
                if (indexInAll == box.Inputs.Count - 1)
                {
                    insertBefore = -1;
                    last = true;
                }
                // The two flags choose between appending on the input side and the output side;
                // only the input one can be set here.
                MoveInputOrOutputOfComplexElement(box.Id, templateText.Id, insertBefore, last, false, out var newInputId);
            }
            for (var i = pinsOffest; i < stBoxOutputs.Length; i++)
            {
                var stBoxOutputName = stBoxOutputs[i];
                // allOutputs holds IVariable entries, so names are compared ignoring case; the
                // result is then shifted by Inputs.Count to address output texts within box.Texts.
                var indexInAll = allOutputs.FindIndex(v => (v != null) && v.Name.Equals(stBoxOutputName, StringComparison.OrdinalIgnoreCase));
                var indexInBox = box.Texts.Cast<ICFCText>().Select(e => e.Text).ToList().IndexOf(stBoxOutputName);
                indexInAll += box.Inputs.Count;
                // A name that was not found becomes Inputs.Count - 1 after the shift and is
                // skipped, as is the EN/ENO placeholder slot. Example: with 2 inputs and no EnEno,
                // an output at allOutputs index 1 gets indexInAll 3.
                if ((indexInAll < pinsOffest + box.Inputs.Count) || (indexInAll == indexInBox) || (indexInAll >= box.Texts.Count - 1)) continue; // not or already correct
                var templateText = (ICFCText)box.Texts[indexInBox];
                var insertBefore = box.Texts[indexInAll].Id;
                var last = false;
                // When the target is the last output slot, the text is appended at the end of the
                // outputs instead of being inserted before a text id.
                if (indexInAll == box.Inputs.Count + box.Outputs.Count - 1)
                {
                    insertBefore = -1;
                    last = true;
                }
                MoveInputOrOutputOfComplexElement(box.Id, templateText.Id, insertBefore, false, last, out var newInputId);
            }

            // Removes the placeholder inserted above, so the caller's allOutputs leaves with its
            // original contents; boxInputNames is local and needs no cleanup.
            if (box.EnEno)
                allOutputs.RemoveAt(0);
        }

        /// <summary>
        /// Sets bTypeSpecified to true when stBoxType contains the base POU name followed by a dot,
        /// signatures exist for the rest of the name, and any entry of allSigns has the same
        /// ObjectGuid as sign. It never resets the flag to false, so the caller's initial value
        /// stands otherwise. Example: with base POU FB1 and stBoxType "FB1.M", the signature lookup
        /// is done for "M".
        /// </summary>
        private void IsTypeSpecified(string stBoxType, ISignature signBasePOU, IEnumerable<ISignature2> allSigns, ISignature2 sign, ref bool bTypeSpecified)
        {
            if (stBoxType.Contains(signBasePOU.Name + "."))
            {
                // if container is method or property get name of the method or property without base pou identifier
                var stMethodName = stBoxType.Replace(signBasePOU.Name + ".", "");
                // get signatures of method or property which belongs to specified FB
                var signs = Common.FindSignaturesByName(Host.ProjectHandle, Host.ObjectGuid, stMethodName,
                    false);
                Debug.Assert(signs != null);
                // if there are such signatures check if the specifed method is among them
                if (signs.Any())
                {
                    // The signatures found by name serve only as a non-empty check; the match
                    // itself compares ObjectGuids of allSigns against sign.
                    foreach (var signSpec in allSigns)
                    {
                        // if method is found mark it with bTypeSpecified = true
                        if (signSpec.ObjectGuid == sign.ObjectGuid)
                        {
                            bTypeSpecified = true;
                        }
                    }
                }
            }
        }

        #endregion "Interface implementations"

        /// <summary>
        /// Sets the PretendsToBeConnected flag of pin cells. Pins reported by OverlappingPinVisitor
        /// are set to true, and then pins reported by ResetOverlappingPinVisitor are set to false.
        /// Because the reset pass runs second, a pin reported by both visitors ends up false. Each
        /// visitor walks a freshly obtained reduced implementation object, and pins without a
        /// CFCPinCell in the view are skipped.
        /// </summary>
        public void CheckOverlappingPins()
        {
            CFCPinCell cell = null;

            var ovVisitor = new OverlappingPinVisitor(this);
            Host.GetReducedImplementationObject(false).Accept(ovVisitor);

            var overlappingPins = ovVisitor.OverlappingPins;

            if ((overlappingPins != null) && (overlappingPins.Length != 0))
            {
                foreach (var pin in overlappingPins)
                {

                    cell = GetCellForItem(pin.Id) as CFCPinCell;
                    if (cell != null)
                    {
                        cell.PretendsToBeConnected = true;
                    }
                }
            }

            var noOverlapVisitor = new ResetOverlappingPinVisitor(this);
            Host.GetReducedImplementationObject(false).Accept(noOverlapVisitor);

            var resetPins = noOverlapVisitor.ResetPins;

            cell = null;
            foreach (var pin in resetPins)
            {

                cell = GetCellForItem(pin.Id) as CFCPinCell;
                if (cell != null)
                {
                    cell.PretendsToBeConnected = false;
                }
            }
        }

        #region "Helper methods"

        /// <summary>
        /// Rebuilds a composer's inputs after its type text changed; the type name is the text
        /// right after the input texts, at Texts[Inputs.Count]. Signatures are looked up by that
        /// name and the first one is used; if none is found the composer is left as it is. All
        /// edits run between BeginUpdate/BeginCompoundAction and the matching End calls in finally,
        /// so they form one compound action and the update block is closed even when an exception
        /// leaves early.
        /// </summary>
        private void HandleComposerTypeChanged(long composerId)
        {
            try
            {
                BeginUpdate(true);
                Host.BeginCompoundAction();

                var icfcComposer = Host.ImplementationObject.Find(composerId) as ICFCElement;
                Debug.Assert(icfcComposer != null);
                var stSearchPou = ((ICFCText)icfcComposer.Texts[icfcComposer.Inputs.Count]).Text;
                var signs = Common.FindSignaturesByName(Host.ProjectHandle, Host.ObjectGuid, stSearchPou, true);
                if ((signs != null) && signs.Any())
                {
                    IVariable[] allVariables = Array.ConvertAll(Common.LMM4_GetAllVariables(signs.First(), true), variable => variable as IVariable);
                    // Visible signature variable names, keyed case-insensitively; after the next
                    // loop it holds only those that have no existing pin.
                    var newComposedVariables = new LDictionary<string, string>(CaseInsensitiveEqualityComparer.Singleton);
                    foreach (var variable in allVariables)
                    {
                        if (!Common.IsHidden(variable))
                        {
                            newComposedVariables[variable.OrgName] = variable.OrgName;
                        }
                    }

                    var count = icfcComposer.Inputs.Count;
                    // Walks the inputs from last to first so that removing pin i does not shift
                    // the indices of pins still to be visited. A pin whose name is in the
                    // signature is kept and its name is taken out of the dictionary; any other pin
                    // is removed.
                    for (var i = count - 1; i >= 0; --i)
                    {
                        var stViewedVar = ((ICFCText)icfcComposer.Texts[i]).Text;
                        if (newComposedVariables.ContainsKey(stViewedVar))
                            newComposedVariables.Remove(stViewedVar);
                        else
                            RemoveInputFromComplexElement(composerId, i, true);
                    }
                    var index = 0;

                    //Only needed when refactoring is in progress - used when new pins have not been yet data bound (thus allVariable do not yet contain new data types for moved pins)
                    var movedPins = new LList<string>();
                    // During a refactoring, names still left in the dictionary that also appear in
                    // the old signature are recorded as moved pins; they get no new pin below and
                    // do not advance index.
                    foreach (var kvp in newComposedVariables)
                    {
                        //Refactoring is in progress
                        if ((RefactoringUpdatePinsContext != null) && (RefactoringUpdatePinsContext.OldSignature != null))
                        {
                            if (RefactoringUpdatePinsContext.OldSignature.All.Any(p => p.OrgName.Equals(kvp.Key, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                movedPins.Add(kvp.Key);
                            }
                        }
                    }

                    // index walks the visible, non-moved signature variables in order, counting
                    // kept and new pins alike, so each new pin lands at its signature position.
                    // Example: visible signature [A,B,C] with pins [A,X]: X is removed and A stays
                    // at 0, then B is added at 1 and C at 2. This relies on the kept pins already
                    // being in signature order.
                    foreach (var variable in allVariables)
                    {
                        var composedVariable = variable.OrgName;
                        if (Common.IsHidden(variable)) continue;
                        if (movedPins.Any(p => p.Equals(variable.OrgName, StringComparison.InvariantCultureIgnoreCase))) continue; //Skip pins that where moved during refactoring
                        if (newComposedVariables.ContainsKey(composedVariable))
                        {
                            // The variable's VAR_INPUT flag is passed on when the pin is created,
                            // and the text set next gives the pin its name.
                            AddInputToComplexElement(composerId, index, variable.GetFlag(VarFlag.VAR_INPUT), true, false);
                            ChangeInputTextOfComplexElement(composerId, index, composedVariable, true, true);
                        }
                        ++index;
                    }
                }
            }
            finally
            {
                Host.EndCompoundAction();
                EndUpdate(true);
            }
        }

        /// <summary>
        /// Mirrors the composer handler for outputs. The selector's type name is its first text,
        /// and its output pins are the texts from index 1 onward, so output i is Texts[i + 1].
        /// Removing pins in reverse order, skipping moved pins during refactoring and inserting by
        /// signature position follow the same steps, inside one compound action.
        /// </summary>
        private void HandleSelectorTypeChanged(long selectorId)
        {
            try
            {
                BeginUpdate(true);
                Host.BeginCompoundAction();

                var icfcSelector = Host.ImplementationObject.Find(selectorId) as ICFCElement;
                Debug.Assert(icfcSelector != null);
                var stSearchPou = ((ICFCText)icfcSelector.Texts[0]).Text;
                var signs = Common.FindSignaturesByName(Host.ProjectHandle, Host.ObjectGuid, stSearchPou, true);
                if ((signs != null) && signs.Any())
                {
                    IVariable[] allVariables = Array.ConvertAll(Common.LMM4_GetAllVariables(signs.First(),true), variable => variable as IVariable);
                    var newComposedVariables = new LDictionary<string, string>(CaseInsensitiveEqualityComparer.Singleton);
                    foreach (var variable in allVariables)
                    {
                        if (!Common.IsHidden(variable))
                        {
                            newComposedVariables[variable.OrgName] = variable.OrgName;
                        }
                    }

                    var count = icfcSelector.Outputs.Count;
                    for (var i = count - 1; i >= 0; --i)
                    {
                        var stViewedVar = ((ICFCText)icfcSelector.Texts[i + 1 /*first is SELn*/]).Text;
                        if (newComposedVariables.ContainsKey(stViewedVar))
                            newComposedVariables.Remove(stViewedVar);
                        else
                            RemoveOutputFromComplexElement(selectorId, i, true);
                    }
                    var index = 0;

                    //Only needed when refactoring is in progress - used when new pins have not been yet data bound (thus allVariable do not yet contain new data types for moved pins)
                    var movedPins = new LList<string>();
                    foreach (var kvp in newComposedVariables)
                    {
                        //Refactoring is in progress
                        if ((RefactoringUpdatePinsContext != null) && (RefactoringUpdatePinsContext.OldSignature != null))
                        {
                            if (RefactoringUpdatePinsContext.OldSignature.All.Any(p => p.OrgName.Equals(kvp.Key, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                movedPins.Add(kvp.Key);
                            }
                        }
                    }
                    foreach (var variable in allVariables)
                    {
                        var composedVariable = variable.OrgName;
                        if (Common.IsHidden(variable)) continue;
                        if (movedPins.Any(p => p.Equals(variable.OrgName, StringComparison.InvariantCultureIgnoreCase))) continue; //Skip pins that where moved during refactoring
                        if (newComposedVariables.ContainsKey(composedVariable))
                        {
                            // A new output is inserted at its signature index and then named with
                            // the variable's OrgName.
                            AddOutputToComplexElement(selectorId, index, true);
                            ChangeOutputTextOfComplexElement(selectorId, index, composedVariable, true, true);
                        }
                        ++index;
                    }
                }
            }
            finally
            {
                Host.EndCompoundAction();
                EndUpdate(true);
            }
        }

        /// <summary>
        /// Carries a source connection mark's new text, its only text, over to the sink marks. For
        /// a mark routed over two editors, each connected sink editor has its selection cleared and
        /// its sink marks renamed, and the method returns without touching this editor. Otherwise a
        /// name clash with a source mark found for the new name is resolved first; then every local
        /// sink mark still named oldName gets the resulting name.
        /// </summary>
        private void HandleSourceConnectionMarkChanged(long sourceConnectionMarkId, string oldName)
        {
            var icfcItem = Host.ImplementationObject.Find(sourceConnectionMarkId) as ICFCElement;
            Debug.Assert(TypeGuidAttribute.FromObject(icfcItem).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid);
            Debug.Assert(icfcItem.Texts != null);
            Debug.Assert(icfcItem.Texts.Count == 1);
            var stNewName = ((ICFCText)icfcItem.Texts[0]).Text;

            //Get all connected editors which have connect name of this ConnMark
            if ((icfcItem is ICFCElement8) && (icfcItem as ICFCElement8).IsRoutedOver2Editors)
            {
                var gdEditorGuids = RoutedConnectionMarkHandler.GetConnectedSinkEditors(icfcItem as ICFCElement8);
                for (var i = 0; i < gdEditorGuids.Length; i++)
                {
                    RoutedConnectionMarkHandler.ClearSelectionInOtherEditor(gdEditorGuids[i]);
                    RenameAllConnectedRemoteConnectionMarksInOtherEditor(icfcItem as ICFCElement8, gdEditorGuids[i], stNewName, false);
                }
                return;
            }

            bool bOpenEditorExists;
            var sourceMark = Common.GetSourceConnectionMark(Host.ImplementationObject, stNewName, sourceConnectionMarkId, out bOpenEditorExists);
            // A non-null result means a source mark with the new name was found; the name is then
            // made unique, written back through an action, and the user is warned with both the
            // new and the requested name.
            if (sourceMark != null)
            {
                var stName = stNewName;
                stNewName = Common.GetUniqueConnectionMarkName(Host.ImplementationObject, stName, false);
                Host.PerformAction(new ChangeTextAction(Host, icfcItem.Texts[0].Id, stNewName, true), true, false, true);
                APEnvironment.MessageService.Warning(
                    string.Format(Strings.ChangedSourceConnectionName, stNewName, stName), "CFCEditorWarningSourceConnectionNameChanged");
            }
            // Sinks are found by oldName and renamed to stNewName as it stands after any change to
            // make it unique above.
            var icfcConnections = Common.GetSinkConnectionMarks(Host.ImplementationObject, oldName);
            foreach (var icfcConnection in icfcConnections)
            {
                icfcItem = icfcConnection as ICFCElement;
                Debug.Assert(icfcItem != null);
                Debug.Assert(TypeGuidAttribute.FromObject(icfcItem).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid);
                Debug.Assert(icfcItem.Texts != null);
                Debug.Assert(icfcItem.Texts.Count == 1);
                Host.PerformAction(new ChangeTextAction(Host, icfcItem.Texts[0].Id, stNewName, true), true, false, true);
            }
        }

        /// <summary>
        /// Renames connection marks inside the object of another editor, identified by gdEditor.
        /// With bRenameSource it renames the source mark whose id is
        /// element.ConnectedSrcConnMarkId; otherwise it renames every sink mark of element in that
        /// editor. Texts are assigned directly on the other editor's implementation object, not
        /// through ChangeTextAction, and the meta object is then stored with ObjectMgr.SetObject.
        /// Returns early for a null element, an empty editor guid or an empty name.
        /// </summary>
        private void RenameAllConnectedRemoteConnectionMarksInOtherEditor(ICFCElement8 element,
            System.Guid gdEditor, string stNewName, bool bRenameSource)
        {
            if (element == null) return;
            if (gdEditor == System.Guid.Empty) return;
            if (string.IsNullOrEmpty(stNewName)) return;

            IMetaObject objToModify = null;
            var implObj = RoutedConnectionMarkHandler.GetImplObjFromOtherEditorToModify(gdEditor, out objToModify);

            if (implObj != null)
            {
                if (bRenameSource)
                {
                    var otherEditorConnMark = implObj.Find(element.ConnectedSrcConnMarkId) as ICFCElement8;
                    Debug.Assert(otherEditorConnMark != null);
                    Debug.Assert(otherEditorConnMark.Texts != null);
                    Debug.Assert(otherEditorConnMark.Texts.Count == 1);
                    (otherEditorConnMark.Texts[0] as ICFCText).Text = stNewName;
                }
                else
                {
                    var otherEditorSinkMarks = RoutedConnectionMarkHandler.GetSinkConnectionsOfEditor(element, gdEditor);
                    foreach (var varMark in otherEditorSinkMarks)
                    {
                        var otherEditorElement = implObj.Find(varMark.Id) as ICFCElement8;
                        Debug.Assert(otherEditorElement.Texts != null);
                        Debug.Assert(otherEditorElement.Texts.Count == 1);
                        (otherEditorElement.Texts[0] as ICFCText).Text = stNewName;
                    }
                }
            }
            APEnvironment.ObjectMgr.SetObject(objToModify, true, null);
        }

        /// <summary>
        /// Carries a sink connection mark's new text over to its partners. For a mark routed over
        /// two editors, all of its sink marks in this editor are renamed through actions, then the
        /// source mark in the source's host editor, then the sink marks in every other connected
        /// editor except this one. Otherwise, if a source mark already has the new name, the sink
        /// simply adopts it. If not, the source mark named oldName and all sinks still named
        /// oldName are renamed to the new name.
        /// </summary>
        private void HandleSinkConnectionMarkChanged(long sinkConnectionMarkId, string oldName)
        {
            var icfcItem = Host.ImplementationObject.Find(sinkConnectionMarkId) as ICFCElement;
            Debug.Assert(TypeGuidAttribute.FromObject(icfcItem).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid);
            Debug.Assert(icfcItem.Texts != null);
            Debug.Assert(icfcItem.Texts.Count == 1);
            var stNewName = ((ICFCText)icfcItem.Texts[0]).Text;

            if ((icfcItem is ICFCElement8) && (icfcItem as ICFCElement8).IsRoutedOver2Editors)
            {
                var connects = RoutedConnectionMarkHandler.GetSinkConnectionsOfEditor(icfcItem as ICFCElement8, Host.ObjectGuid);
                foreach (var connect in connects)
                {
                    Debug.Assert(connect.Texts != null);
                    Debug.Assert(connect.Texts.Count == 1);
                    Host.PerformAction(new ChangeTextAction(Host, connect.Texts[0].Id, stNewName, true), true, false, true);
                } //change display name of every sinkMark

                var stGuidOfSource = (icfcItem as ICFCElement8).ConnectedSourceHostGuid;
                RoutedConnectionMarkHandler.ClearSelectionInOtherEditor(stGuidOfSource);
                RenameAllConnectedRemoteConnectionMarksInOtherEditor(icfcItem as ICFCElement8,
                    stGuidOfSource, stNewName, true);

                var connectedEditors = RoutedConnectionMarkHandler.GetConnectedSinkEditors(icfcItem as ICFCElement8);
                for (var i = 0; i < connectedEditors.Length; i++)
                {
                    if (connectedEditors[i] == Host.ObjectGuid) continue;
                    RoutedConnectionMarkHandler.ClearSelectionInOtherEditor(connectedEditors[i]);
                    RenameAllConnectedRemoteConnectionMarksInOtherEditor(icfcItem as ICFCElement8,
                        connectedEditors[i], stNewName, false);
                }

                return;
            }

            bool bOpenEditorExists = false;
            var sinkMark = Common.GetSourceConnectionMark(Host.ImplementationObject, stNewName, default(long?), out bOpenEditorExists);
            if (sinkMark != null) return; //a source connection mark with the new name already exists -> do nothing

            // The changed sink already carries stNewName, so the oldName lookup of sinks below
            // finds only the other sinks of that source.
            sinkMark = Common.GetSourceConnectionMark(Host.ImplementationObject, oldName, default(long?), out bOpenEditorExists);
            if (sinkMark != null)
            {
                Debug.Assert(TypeGuidAttribute.FromObject(sinkMark).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid);
                Debug.Assert(sinkMark.Texts != null);
                Debug.Assert(sinkMark.Texts.Count == 1);
                Host.PerformAction(new ChangeTextAction(Host, sinkMark.Texts[0].Id, stNewName, true), true, false, true);

                var connMarks = Common.GetSinkConnectionMarks(Host.ImplementationObject, oldName);
                foreach (var connMark in connMarks)
                {
                    icfcItem = connMark as ICFCElement;
                    Debug.Assert(icfcItem != null);
                    Debug.Assert(TypeGuidAttribute.FromObject(icfcItem).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid);
                    Debug.Assert(icfcItem.Texts != null);
                    Debug.Assert(icfcItem.Texts.Count == 1);
                    Host.PerformAction(new ChangeTextAction(Host, icfcItem.Texts[0].Id, stNewName, true), true, false, true);
                }
            }
        }
        #endregion
    }
    #endregion
}
