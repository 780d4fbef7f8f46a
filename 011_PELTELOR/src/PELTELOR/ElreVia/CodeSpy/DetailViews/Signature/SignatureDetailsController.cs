/*
 * Fills the signature detail view for one selected signature: a structured-text listing, an XML
 * language-model listing, a table of miscellaneous properties, the virtual function table, the
 * breakpoint list and a control-flow graph image. ShowDetails stores the signature, its tree node,
 * pou set, compiled application set and compiled POU in fields; each Process, Determine and Build
 * method then reads those fields and pushes its result to the view through the model listener. The
 * graph image is made asynchronously: a Graphviz dot process renders a temporary file, and the PNG
 * is handed back to the primary thread. Breakpoint step-in targets are resolved by searching the
 * language-model tree and interface and base chains, and collected in a per-breakpoint node list.
 * Colors for virtual-table rows come from an HSV rotation that keeps consecutive colors far apart
 * in hue.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
/* .NET specific namespaces */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.CodeSpy.Disassembler;
using PELTELOR.ElreVia.CodeSpy.CodeSpy.DetailViews.Signature;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
    /// <summary>
    /// Listens to the signature details view and, for the flow image, to zoom changes; its state
    /// describes the one signature shown now and is replaced on each full ShowDetails call.
    /// </summary>
    internal class SignatureDetailsController : AbstractCodeSpyController, ISignatureDetailsViewListener, IZoomControlListener
    {
        /// <summary>
        /// Names of virtual-table entries classified as predefined internal methods. The lookup
        /// ignores case, so a name that differs only in case also matches. Only the keys are used;
        /// the values stay null.
        /// </summary>
        private static Dictionary<string, Object> s_htInternalPredefinedMethods = new Dictionary<string,object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Root under which the graphviz folder and its dot executable are expected; read once when
        /// the type is initialized, so later changes to the common folder are not seen here.
        /// </summary>
        static string s_COMMONFOLDER = ComponentManager.Singleton.CommonFolder;

        /// <summary>
        /// Display options handed to STCodeController on every rebuild; STDisplayOptionsSelected
        /// replaces the whole set rather than toggling single flags.
        /// </summary>
        private ESTDisplayOptions _eSTDisplayOptions = ESTDisplayOptions.Calculated_Sizes
                                                     | ESTDisplayOptions.IDs
                                                     | ESTDisplayOptions.Location
                                                     | ESTDisplayOptions.CRC
                                                     | ESTDisplayOptions.Library;

		/// <summary>
		/// Receives every result this controller produces (visibility, tables, code lines, images);
		/// set once in the constructor.
		/// </summary>
		private ISignatureDetailsModelListener _signatureDetailsModelListener = null;
		private ISignature						_signature = null;
        /// <summary>
        /// Pou set of the shown node; ProcessVftTable and ProcessBreakpoints only do their work
        /// when it is also a compiled application set.
        /// </summary>
        private ILMPouSet                       _lmPouSet = null;
        /// <summary>
        /// Compiled POU whose code and breakpoints are shown; for a POU signature this is the
        /// compiled POU of its __MAIN subsignature, as chosen in ShowDetails.
        /// </summary>
        private ICompiledPOU                    _cpou = null;
        /// <summary>
        /// Kind of pou set the node belongs to; every Represents overload compares against it
        /// before anything else.
        /// </summary>
        private ELMPouSetsType 				    _eWhichPouSet;
        private ILMCompiledApplicationSet		_lmCompiledApplicationSet;
        private SignatureNode					_signatureNode;
        /// <summary>
        /// Application guid, captured only when ShowDetails gets a compiled application set;
        /// compared in Represents(Guid, ...).
        /// </summary>
        private Guid 						    _gdApplication;
        /// <summary>
        /// Used to find tree nodes, navigate to other signatures, show cross references and dispose
        /// views.
        /// </summary>
        private ICodeSpyViewListener            _codeSpyViewListener;
        private MiscTableModel                  _tableModel;
        /// <summary>
        /// Created anew by each full ShowDetails; Sort and Export act on it.
        /// </summary>
        private BreakpointsTableModel           _breakpointModel;
        /// <summary>
        /// Filled by BuildSTCode from STCodeController; GetStatementLine looks an instruction
        /// offset up here.
        /// </summary>
        private Dictionary<int, int>            _htStatementsWithInstructionOffsets;

        /// <summary>
        /// Unscaled graph image; SetZoom always scales from this one, so repeated zoom steps do not
        /// compound.
        /// </summary>
        private Image                           _imgOriginalControlFlowImage = null;
        /// <summary>
        /// Created lazily by AddFlowControlError; each distinct message is kept once and the list
        /// is resent in full.
        /// </summary>
        private List<string>                    _errorMessagesFlowControl = null;
        /// <summary>
        /// Set by UpdateControlFlowGraph to force the next full ShowDetails to regenerate the graph
        /// even when the view already has an image.
        /// </summary>
        private bool                            _bUpdateControlFlow = false;

        static SignatureDetailsController()
        {
            // ProcessVftTable checks this set before the __GET and __SET prefix tests, so
            // __GETINTERFACEPOINTER and __GETINTERFACEREFERENCE are shown as predefined internal
            // methods, not as getters.
            s_htInternalPredefinedMethods.Add("__VFINIT",                 null);
            s_htInternalPredefinedMethods.Add("__FB_PARTIALINIT",         null);
            s_htInternalPredefinedMethods.Add("__GETINTERFACEPOINTER",    null);
            s_htInternalPredefinedMethods.Add("__GETINTERFACEREFERENCE",  null);
        }

		internal SignatureDetailsController ( ISignatureDetailsModelListener signatureDetailsModelListener )
		{
			_signatureDetailsModelListener = signatureDetailsModelListener;
			// Hooks engine shutdown so OnElreviaExit can clear files from the graphviz folder.
			APEnvironment.Engine.Exiting += new EngineStateHandler(OnElreviaExit);
		}

		/// <summary>
		/// Fills vftTableModel with one row per slot of the signature's virtual function table.
		/// Rows are only built when the pou set is a compiled application set, the signature has a
		/// table and the compile service returns a query. Each slot is classified in order:
		/// predefined internal name, __GET prefix, __SET prefix, slot whose signature has a parent,
		/// slot that holds no function pointer, and otherwise undefined.
		/// </summary>
		private void ProcessVftTable(VftTableModel vftTableModel)
		{
            ILMCompiledApplicationSet lmCompiledApplicationSet = _lmPouSet as ILMCompiledApplicationSet;
            bool isVisible = false;

            if (lmCompiledApplicationSet != null && _signature.VirtualFunctionTable != null)
            {
                isVisible = true;
                // Default only; it is replaced by the query's pointer size before any slot offset
                // is computed.
                int pointerSize = 4;
                ILMCompiledApplicationQuery query = APEnvironment.LMServiceProvider.CompileService.QueryCompiledApplicationSet(lmCompiledApplicationSet.ApplicationGuid);

                // Without a query the table stays hidden and no rows are added.
                if (query == null)
                {
                    isVisible = false;
                }
                else
                {
                    pointerSize = query.PointerSize;

                    // The location rows are hidden when the table has no data location; otherwise
                    // its area and offset are shown.
                    if (_signature.VirtualFunctionTable.DataLocation == null)
                    {
                        _signatureDetailsModelListener.SetVisible(EEditorPosition.VirtualFunctionTableLocation, false);
                    }
                    else
                    {
                        _signatureDetailsModelListener.ShowArea(_signature.VirtualFunctionTable.DataLocation.Area);
                        _signatureDetailsModelListener.ShowOffset(_signature.VirtualFunctionTable.DataLocation.Offset);
                    }

                    IVFTableEntry[] vftEntries = _signature.VirtualFunctionTable.Entries;
                    VFTableEntryDescription vftDescription = null;
                    int iSignatureID = -1;
                    ISignature returnSignature = null;

                    for (int i = 0; i < vftEntries.Length; i++)
                    {
                        // The cast assumes every entry also implements IVFTableEntry2; its Id
                        // selects the signature the slot refers to, which may resolve to null.
                        iSignatureID = ((IVFTableEntry2)vftEntries[i]).Id;
                        returnSignature = lmCompiledApplicationSet.GetSignatureById(iSignatureID);

                        if (s_htInternalPredefinedMethods.ContainsKey(vftEntries[i].Name))
                        {
                            vftDescription = new VFTableEntryDescription(this, EVFTableEntry.PredefinedInternalMethod, vftEntries[i].Name, iSignatureID, returnSignature);
                            vftDescription.SetColor();
                        }
                        else if (vftEntries[i].Name.StartsWith("__GET"))
                        {
                            vftDescription = new VFTableEntryDescription(this, EVFTableEntry.Getter, vftEntries[i].Name, iSignatureID, returnSignature);
                            vftDescription.SetColor();
                        }
                        else if (vftEntries[i].Name.StartsWith("__SET"))
                        {
                            vftDescription = new VFTableEntryDescription(this, EVFTableEntry.Setter, vftEntries[i].Name, iSignatureID, returnSignature);
                            vftDescription.SetColor();
                        }
                        else if (returnSignature != null && -1 != returnSignature.ParentSignatureId)
                        {
                            ISignature signatureParent = lmCompiledApplicationSet.GetSignatureById(returnSignature.ParentSignatureId);
                            returnSignature = VFTGetRelatedVirtualMethod(lmCompiledApplicationSet, returnSignature, signatureParent);
                            ISignature pou = VFTFindParentInMethod(lmCompiledApplicationSet, returnSignature);
                            // Methods owned by an interface are colored per interface id, so all
                            // slots of one interface share a color. TryGetValue leaves clr as
                            // Color.Empty for a new id, which triggers allocating the next color
                            // and reading it back.
                            if (Operator.Interface == pou.POUType)
                            {
                                vftDescription = new VFTableEntryDescription(this, EVFTableEntry.InterfaceMethod, returnSignature.Name, pou.OrgName, returnSignature.Id, pou.Id, returnSignature);
                                Color clr = Color.Empty;
                                _vftColorTable.TryGetValue(pou.Id, out clr);
                                if (clr == Color.Empty)
                                {
                                    AddToVftColorTable(pou.Id);
                                    _vftColorTable.TryGetValue(pou.Id, out clr);
                                }
                                vftDescription.SetColor(clr);
                            }
                            else
                            {
                                vftDescription = new VFTableEntryDescription(this, EVFTableEntry.Method, returnSignature.Name, returnSignature.Id, returnSignature);
                                vftDescription.SetColor();
                            }
                        }
                        else if (!((IVFTableEntry2)vftEntries[i]).IsFunctionPointerEntry)
                        {
                            vftDescription = new VFTableEntryDescription(this, EVFTableEntry.InterfaceOffset, returnSignature.OrgName, iSignatureID, returnSignature);
                            AddToVftColorTable(iSignatureID);
                            Color clr = Color.Empty;
                            _vftColorTable.TryGetValue(iSignatureID, out clr);
                            vftDescription.SetColor(clr);
                        }
                        else
                        {
                            vftDescription = new VFTableEntryDescription(this, EVFTableEntry.Undefined, vftEntries[i].Name, iSignatureID, returnSignature);
                            vftDescription.SetColor();
                        }

                        // The slot's byte offset is its index times the pointer size; e.g. slot 3
                        // with 8-byte pointers is at 24, and at 12 with 4-byte pointers.
                        vftTableModel.AddNode(new VftNode(vftTableModel, (i*pointerSize), vftEntries[i].Name, vftDescription));
                    }
                }
            }

            // Reached on every path, so the table is hidden whenever any precondition above fails.
            _signatureDetailsModelListener.SetVisible(EEditorPosition.VirtualFunctionTable, isVisible);
		}

        /// <summary>
        /// Step-in target nodes for the breakpoint being processed; ProcessBreakpoints replaces it
        /// per breakpoint and FillStepInSuccessorsList adds to it.
        /// </summary>
        private List<ILanguageModelNode> _bpStepInSuccessorsList = new List<ILanguageModelNode>();
        /// <summary>
        /// Maps a signature id to its row color, so an id keeps the same color for this
        /// controller's lifetime.
        /// </summary>
        private Dictionary<int, Color> _vftColorTable = new Dictionary<int, Color>();
        /// <summary>
        /// Seed for GetNextColor; each new color is derived from this one and then replaces it. Its
        /// hue works out to about 357.7°, saturation about 0.10, value 1.
        /// </summary>
        private Color _lastColor = Color.FromArgb(255, 229, 230);

        /// <summary>
        /// Fills the misc table: the set signature flags, the name of the message object when it
        /// differs from the signature object, the timestamp, the checksum when available, the
        /// signature guid, and an error-count node with one child per message.
        /// </summary>
        private void DetermineMisc(MiscTableModel tableModel)
        {
            // Kept in a field so the table stays reachable after this method returns.
            _tableModel = tableModel;

            // Starts from no flags; each call ORs in one flag only when the signature has it, so
            // the displayed string lists just the flags that are set among those checked here.
            SignatureFlag eSigFlagResult = (SignatureFlag)0;
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.DeclarationTextImported);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.Transparent);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.Undefined);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.GlobalListAccess);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.ExpliciteInstances);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.InitIterator);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.CaseDefaultRequired);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.Recursive);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.ConstantAnalysisDone);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.IntFunctionBlock);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.Variadic);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.HasPouSections);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.UnitTest);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.UnitTestCoverage);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.HasAccessSpecifiers);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.HasActLabels);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.ForceDeclToBeWritten);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.MethodIsOptional);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.EnableValidation);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.ForceDeclToBeParsed);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.StepInformationAdded);
            eSigFlagResult = CheckSignatureFlags(eSigFlagResult, SignatureFlag.EnumIsSequential);

            _tableModel.AddNode(new MiscNode(_tableModel, Strings.SignatureFlags, eSigFlagResult.ToString()));


            // Shown only when the messages belong to another object than the signature and that
            // object exists in the primary project.
            if (_signature.MessageGuid != _signature.ObjectGuid
            &&  APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, _signature.MessageGuid))
	        {
                IMetaObjectStub stubObject = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, _signature.MessageGuid);
                _tableModel.AddNode(new MiscNode(_tableModel, Strings.MessageGuidObject, stubObject.Name));
	        }
            // The timestamp is read as DateTime ticks and shown both as a date and as the raw
            // number.
            _tableModel.AddNode(new MiscNode(_tableModel, Strings.Timestamp, string.Format("({0}) {1}\r\n", new DateTime(_signature.TimeStamp), _signature.TimeStamp)));

            if (_signature is ISignature3)
		    {
                // Only signatures implementing ISignature3 carry a checksum, so the row is left
                // out for others.
                _tableModel.AddNode(new MiscNode(_tableModel, Strings.CheckSum, (_signature as ISignature3).Checksum));
		    }


            _tableModel.AddNode(new MiscNode(_tableModel, Strings.SignatureGuid, _signature.ObjectGuid));
            // The count comes from the message array; the loop below then adds one child per
            // message, each formatted by MakeErrorString.
            MiscNode errorCountNode = new MiscNode(_tableModel, Strings.ErrorCount, _signature.Messages.Length);
            _tableModel.AddNode(errorCountNode);

            int i = 0;
            foreach (IMessage sigError in _signature.Messages)
			{
                i++;
		        string stMessage = MakeErrorString(sigError);
                errorCountNode.AddChild(new MiscNode(_tableModel, "Error", stMessage));
			}
		}

        /// <summary>
        /// Called to process the breakpoint table in the detail signature view.
        /// </summary>
        /// <param name="bpTableModel"></param>
        private void ProcessBreakpoints(BreakpointsTableModel bpTableModel)
        {
            // Rows are built only for a compiled application set whose compiled POU has a
            // breakpoint list; the table is visible only when that list holds at least one
            // breakpoint.
            ILMCompiledApplicationSet lmCompiledApplicationSet = (_lmPouSet as ILMCompiledApplicationSet);
            bool isVisible = false;

            if (lmCompiledApplicationSet != null)
            {
                if (_cpou != null && _cpou.BreakpointList != null)
                {
                    IBreakpointList bpList = _cpou.BreakpointList;
                    
                    if (bpList.Count > 0)
                    {
                        isVisible = true;
                    }

                    // Walks the list backwards and numbers rows Count - i, so the last breakpoint
                    // becomes 0001; e.g. with 5 breakpoints index 4 is 0001 and index 0 is 0005.
                    // Offsets are four-digit hex, so 26 becomes 001A.
                    for (int i = bpList.Count - 1; i >= 0; i--)
                    {
                        string breakpointNumber = string.Format("{0:D4}", bpList.Count - i);
                        string offset = string.Format("{0:X4}", bpList[i].Offset);
                        string iecLine = null;
                        string iecPositionInLine = null;
                        string iecLength = null;
                        string assemblySuccessors = null;
                        string Successors = null;
                        BreakpointTableEntryStepInSuccessors bpStepInSuccessors = null;
                        // A fresh list per breakpoint: for a single step-in target
                        // CalculateStepInSuccessors hands this instance to the row, so reusing it
                        // would mix targets of different rows.
                        _bpStepInSuccessorsList = new List<ILanguageModelNode>();

                        // A breakpoint without a source position shows zero for line, column and
                        // length.
                        if (bpList[i].Position == null)
                        {
                            iecLine = "0";
                            iecPositionInLine = "0";
                            iecLength = "0";
                        }
                        else
                        {
                            iecLine = string.Format("{0:D4}", bpList[i].Position.Position);
                            iecPositionInLine = string.Format("{0:D4}",bpList[i].Position.PositionOffset);
                            iecLength = string.Format("{0:D4}", bpList[i].Position.Length);
                        }

                        // Joins assembly successors as hex separated by ", "; the string starts
                        // null, so with no successors it stays null.
                        for (int index = 0; index < bpList[i].AssemblySuccessors.Length; index++)
                        {
                            assemblySuccessors += string.Format("{0:X}", bpList[i].AssemblySuccessors[index]);
                            if (index != bpList[i].AssemblySuccessors.Length - 1)
                            {
                                assemblySuccessors += ", ";
                            }
                        }

                        if (bpList[i].Successors != null)
                        {
                            for (int index = 0; index < bpList[i].Successors.Length; index++)
                            {
                                // Turns a successor index into the row number used above: with 5
                                // breakpoints, successor index 1 is shown as 4, matching the row
                                // numbered 0004.
                                Successors += string.Format("{0}", bpList.Count - bpList[i].Successors[index]);
                                if (index != bpList[i].Successors.Length - 1)
                                {
                                    Successors += ", ";
                                }
                            }
                        }
                        else
                        {
                            // A breakpoint without a successor array shows a localized text
                            // instead of numbers.
                            Successors = Strings.BreakpointNoSuccessors;
                        }

                        // Also fills _bpStepInSuccessorsList with the target nodes of this
                        // breakpoint.
                        bpStepInSuccessors = CalculateStepInSuccessors(bpList[i].StepInSuccessors);

                        bpTableModel.AddNode(new BreakpointNode(bpTableModel, breakpointNumber, offset, iecLine, iecPositionInLine, iecLength, assemblySuccessors, Successors, bpStepInSuccessors));
                    }
                }
            }

            _signatureDetailsModelListener.SetVisible(EEditorPosition.Breakpoints, isVisible);
        }

        /// <summary>
        /// Hides the graph tab, then shows it again only for a compiled POU that allows access and
        /// whose parse tree is a sequence statement. If dot is found under the common folder, the
        /// control-flow graph is written as dot text to a temporary file and rendered to PNG by an
        /// asynchronous dot process, whose result arrives in OnFlowImageCreationFinished. Problems
        /// found here are reported through AddFlowControlError.
        /// </summary>
        private void ProcessControlFlowGraph(ISignature sign)
        {
            string stGraphvizFolder = s_COMMONFOLDER + "\\graphviz";
            string stGraphvizExecutable = stGraphvizFolder + "\\bin\\dot.exe";
            List<string> errorMessages = new List<string>();
            _signatureDetailsModelListener.SetVisible(EEditorPosition.ControlFlowGraph, false);

            ICompiledPOU cpou = _lmPouSet.GetCompiledPOU(sign.ObjectGuid);
            // A POU marked NoAccess returns with the tab still hidden and without any error
            // message.
            if (cpou is ICompiledPOU8 && (cpou as ICompiledPOU8).NoAccess)
            {
                return;
            }

            // If no compiled POU exists for the guid, the null-conditional yields null and no
            // graph is built.
            ISequenceStatement stmtSeq = (cpou?.ParseTree) as ISequenceStatement;
            if (stmtSeq != null)
            {
                _signatureDetailsModelListener.SetVisible(EEditorPosition.ControlFlowGraph, true);

                // Both the folder and bin\dot.exe below it must exist; otherwise only an error
                // message is shown in the visible tab.
                if (Directory.Exists(stGraphvizFolder) && File.Exists(stGraphvizExecutable))
                {
                    try
                    {
                        var cfg = CFGBuilder.BuildCFG(stmtSeq);
                        // Path.GetTempFileName creates each file empty; dot later writes the PNG
                        // into outputFile.
                        string temporaryFilename = Path.GetTempFileName();
                        string outputFile = Path.GetTempFileName();

                        string stDotCode = CFGWriter.DumpCFGDot(cfg);
                        File.WriteAllText(temporaryFilename, stDotCode);

                        if (File.Exists(temporaryFilename))
                        {
                            // The shell is bypassed and no window is opened, so dot runs in the
                            // background; both paths are quoted so spaces in temp paths survive.
                            var startInfo = new ProcessStartInfo()
                            {
                                FileName = stGraphvizExecutable,
                                Arguments = "\"" + temporaryFilename + "\" -Tpng -o \"" + outputFile + "\"",
                                UseShellExecute = false,
                                CreateNoWindow = true
                            };

                            var p = new Process()
                            {
                                StartInfo = startInfo,
                                EnableRaisingEvents = true
                            };
                            // The lambda captures both file names so the handler can delete them;
                            // EnableRaisingEvents must be true for Exited to be raised.
                            p.Exited += (obj, e) => OnFlowImageCreationFinished(obj, e, temporaryFilename, outputFile);
                            // Start returns at once; this method does not wait for dot, so the
                            // image appears later.
                            p.Start();
                        }
                        else
                        {
                            errorMessages.Add("Failed to create graph file.");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while building or writing the graph or starting dot is
                        // reported with its full exception text.
                        errorMessages.Add(ex.ToString());
                    }
                }
                else
                {
                    errorMessages.Add("Could not find the directory of graphviz.");
                }
            }

            // Each message goes through AddFlowControlError, which drops duplicates and resends
            // the whole list.
            if (errorMessages.Count > 0)
            {
                foreach (string stErrorMessage in errorMessages)
                {
                    AddFlowControlError(stErrorMessage);
                }
            }
        }

        /// <summary>
        /// Exited handler for the dot process. It runs outside the primary thread, so the image is
        /// loaded here and passed to EnableControlFlowTabpage through InvokeInPrimaryThread. If dot
        /// left the output empty or not a valid image, Image.FromStream throws and the catch
        /// reports the message.
        /// </summary>
        private void OnFlowImageCreationFinished(object sender, EventArgs e, string inputFile, string outputFile)
        {
            try
            {
                if (File.Exists(outputFile))
                {
                    Image img = null;
                    using (var file = new FileStream(outputFile, FileMode.Open, FileAccess.Read))
                    {
                        using (var loaded = Image.FromStream(file))
                        {
                            // Copying into a new Bitmap detaches the image from the stream, so the
                            // file can be closed and deleted while img stays usable.
                            img = new Bitmap(loaded);
                        }
                    }
                    if (img != null)
                    {
                        // The last argument is passed through to InvokeInPrimaryThread with the
                        // image as the only delegate argument.
                        APEnvironment.Engine.InvokeInPrimaryThread(new EnableControlFlowTabpageDelegate(EnableControlFlowTabpage), new object[] { img }, true);
                    }
                    // Temporary files are removed only after the image was read successfully.
                    File.Delete(inputFile);
                    File.Delete(outputFile);
                }
                else
                {
                    AddFlowControlError("Could not find image file.");
                }
            }
            catch (Exception ex)
            {
                AddFlowControlError(ex.ToString());
            }
        }

        private delegate void EnableControlFlowTabpageDelegate(Image img);
        /// <summary>
        /// Runs on the primary thread: shows the tab, hands the image to the view with this
        /// controller as zoom listener, and keeps the unscaled image for SetZoom and
        /// GetOriginalControlFlowImage.
        /// </summary>
        private void EnableControlFlowTabpage(Image img)
        {
            if (img != null)
            {
                _signatureDetailsModelListener.SetVisible(EEditorPosition.ControlFlowGraph, true);
                _signatureDetailsModelListener.SetFlowImage(img, this);
                _imgOriginalControlFlowImage = img;
            }
        }

        /// <summary>
        /// Adds a message once, matched by exact string, and sends the complete list to the view
        /// each time, so the view shows all distinct messages collected so far.
        /// </summary>
        private void AddFlowControlError(string errorMessage)
        {
            if (_errorMessagesFlowControl == null)
            {
                _errorMessagesFlowControl = new List<string>();
            }

            if (!_errorMessagesFlowControl.Contains(errorMessage))
            {
                _errorMessagesFlowControl.Add(errorMessage);
            }

            _signatureDetailsModelListener.SetFlowImageErrorMessages(_errorMessagesFlowControl);
        }

        /// <summary>
        /// Deletes the files directly inside the graphviz folder when the engine exits; GetFiles is
        /// not recursive, so subfolders such as bin and their files are left alone.
        /// </summary>
        private void CleanUpGraphvizFolder()
        {
            string stGraphvizFolder = s_COMMONFOLDER + "\\graphviz";
            if (Directory.Exists(stGraphvizFolder))
            {
                DirectoryInfo drGraphvizFolder = new DirectoryInfo(stGraphvizFolder);
                foreach (FileInfo fi in drGraphvizFolder.GetFiles())
                {
                    fi.Delete();
                }
            }
        }


        /// <summary>
        /// Create the codelines for the treeview
        /// </summary>
        private List<STCodeLine> ProcessLanguageModelText(string stLanguageModelText)
        {
            // Parses the language-model XML and renders it as indented, token-colored code lines
            // through BuildXmlTextFromXmlNode.
            List<STCodeLine> codeLines = new List<STCodeLine>();

            XmlDocument xmlDoc = new XmlDocument();
                        // A null resolver keeps the parser from fetching external DTDs or
                        // entities; preserving whitespace keeps whitespace nodes in the tree.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.PreserveWhitespace = true;
                        xmlDoc.LoadXml( stLanguageModelText );
            STWriterHelper writer = new STWriterHelper();

            BuildXmlTextFromXmlNode(xmlDoc, writer, 0);

            codeLines = writer.CodeLines;
            // Lines move into CodeLines on NewLine, so a non-empty unfinished last line is added
            // here.
            if (writer.CurrentCodeLine != null && writer.CurrentCodeLine.ToString() != string.Empty)
            {
                codeLines.Add(writer.CurrentCodeLine);
            }

            return codeLines;
        }

        /// <summary>
        /// Assigns a color only the first time an id is seen; later calls keep the existing color,
        /// so GetNextColor advances only for new ids.
        /// </summary>
        private void AddToVftColorTable(int signatureID)
        {
            if (!_vftColorTable.ContainsKey(signatureID))
            {
                Color vftColor = GetNextColor();
                _vftColorTable.Add(signatureID, vftColor);
            }
        }
        /// <summary>
        /// Finds the method that a slot's signature corresponds to: first in the interfaces the
        /// parent implements, checking interfaces without bases directly and searching others with
        /// VFTSearchMethodInAllParents, then among the parent's own subsignatures. If nothing
        /// matches, the signature itself is returned, so the result is never null. Matching is by
        /// exact OrgName.
        /// </summary>
        private ISignature VFTGetRelatedVirtualMethod(ILMCompiledApplicationSet compiledApplSet, ISignature signature, ISignature signatureParent)
        {
            ISignature methodInParent = null;
            ISignature interfaceParent = null;

            // A parent with neither interfaces nor a base skips the interface search and goes
            // straight to its own subsignatures.
            if (signatureParent.InterfaceIds.Length == 0 && signatureParent.BaseSignatureId == -1)
            {
                //do nothing
            }
            else
            {
                for (int i = 0; i < signatureParent.InterfaceIds.Length; i++)
                {
                    // Each implemented interface is looked up by id in the compiled application
                    // set.
                    interfaceParent = compiledApplSet.GetSignatureById(signatureParent.InterfaceIds[i]);
                    
                    if (interfaceParent.InterfaceIds.Length == 0 && interfaceParent.BaseSignatureId == -1)
                    {
                        if (methodInParent == null)
                        {
                            methodInParent = VFTFindMethodInParent(interfaceParent, signature.OrgName);
                        }
                    }
                    else
                    {
                        methodInParent = VFTSearchMethodInAllParents(compiledApplSet, interfaceParent, signature.OrgName);
                    }

                    // The first interface that yields a match wins; later interfaces are not
                    // searched.
                    if (methodInParent != null)
                    {
                        break;
                    }
                }
            }
            
            if (methodInParent == null)
            {
                methodInParent = VFTFindMethodInParent(signatureParent, signature.OrgName);
                if (methodInParent == null)
                {
                    methodInParent = signature;
                }
            }
            
            return methodInParent;
        }

        /// <summary>
        /// Depth-first search for a subsignature named stName: the base's direct subsignatures
        /// first, then each implemented interface recursively, then the signature's own
        /// subsignatures. Returns null when nothing matches.
        /// </summary>
        private ISignature VFTSearchMethodInAllParents(ILMCompiledApplicationSet compiledApplSet, ISignature signatureParent, string stName)
        {
            ISignature methodInParent = null;

            if (signatureParent.BaseSignatureId != -1)
            {
                ISignature baseInterfaceParent = compiledApplSet.GetSignatureById(signatureParent.BaseSignatureId);
                methodInParent = VFTFindMethodInParent(baseInterfaceParent, stName);
            }
            
            if (signatureParent.InterfaceIds.Length != 0 && methodInParent == null)
            {
                for (int i = 0; i < signatureParent.InterfaceIds.Length; i++)
                {
                    ISignature interfaceParent = compiledApplSet.GetSignatureById(signatureParent.InterfaceIds[i]);

                    // Interface ids that do not resolve are skipped.
                    if (interfaceParent != null)
                    {
                        methodInParent = VFTSearchMethodInAllParents(compiledApplSet, interfaceParent, stName);
                    }

                    if (methodInParent != null)
                    {
                        break;
                    }
                }
            }
            
            if(methodInParent == null)
            {
                methodInParent = VFTFindMethodInParent(signatureParent, stName);
            }
           
            return methodInParent;
        }

        /// <summary>
        /// Linear search of the direct subsignatures by exact OrgName; null when the parent has
        /// none or none match. The first match is taken.
        /// </summary>
        private ISignature VFTFindMethodInParent(ISignature signatureParent, string stName)
        {
            ISignature methodInParent = null;

            if (signatureParent.SubSignatures != null)
            {
                for (int i = 0; i < signatureParent.SubSignatures.Length; i++)
                {
                    if (signatureParent.SubSignatures[i].OrgName == stName)
                    {
                        methodInParent = signatureParent.SubSignatures[i];
                        break;
                    }
                }
            }

            return methodInParent;
        }

        /// <summary>
        /// Looks up a method's owner by ParentSignatureId, or by BaseSignatureId when that gives
        /// nothing, and keeps the owner only if the method is among its subsignatures; otherwise
        /// returns null.
        /// </summary>
        private ISignature VFTFindParentInMethod(ILMCompiledApplicationSet compiledApplSet, ISignature signature)
        {
            ISignature signatureParent = null;
            signatureParent = compiledApplSet.GetSignatureById(signature.ParentSignatureId);
            if (signatureParent == null)
            {
                signatureParent = compiledApplSet.GetSignatureById(signature.BaseSignatureId);
            }
            if (signatureParent != null)
            {
                if (!signatureParent.SubSignatures.Contains(signature))
                {
                    signatureParent = null;
                }
            }
            return signatureParent;
        }

        /// <summary>
        /// Builds the xml text from xml node.
        /// </summary>
        /// <param name="xmlNode">The XML node.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="indent">The indent.</param>
        private void BuildXmlTextFromXmlNode(XmlNode xmlNode, STWriterHelper writer, int indent)
        {
            // Renders one XML node and its subtree. Element raises the local indent before its
            // children, and the closing tag is written after them at the original depth.
            // Attributes of an element are written inline in its opening tag; isAttribute stops
            // recursion into an attribute's child text node, whose value has already been written.
            string stIndent = CalculateIndentString(indent);
            bool tagHasAttributes = false;
            bool isAttribute = false;
            
            switch (xmlNode.NodeType)
            {
                case XmlNodeType.Document:
                    //XmlDocument_Node just run through childnodes
                    break;

                // Declarations and processing instructions are written as <?name value?> on their
                // own line.
                case XmlNodeType.ProcessingInstruction:
                case XmlNodeType.XmlDeclaration:
                    writer.AddToken(stIndent + "<?", ESTOptions.Operator);
                    writer.AddToken(xmlNode.Name + " " + xmlNode.Value, ESTOptions.SingleByte_String_Literal);
                    writer.AddToken("?>", ESTOptions.Operator);
                    writer.NewLine();
                    break;

                case XmlNodeType.EndElement:
                    indent--;
                    stIndent = CalculateIndentString(indent);
                    writer.AddToken(stIndent + "</", ESTOptions.Operator);
                    writer.AddToken(xmlNode.Name, ESTOptions.SingleByte_String_Literal);
                    writer.AddToken(">", ESTOptions.Operator);
                    writer.NewLine();
                    break;
 
                case XmlNodeType.Element:
                    // With attributes this gives <name a="x" b="y">, attributes separated by
                    // single spaces; without them, <name>.
                    if (xmlNode.Attributes != null && xmlNode.Attributes.Count > 0)
                    {
                        tagHasAttributes = true;
                        writer.AddToken(stIndent + "<", ESTOptions.Operator);
                        writer.AddToken(xmlNode.Name, ESTOptions.SingleByte_String_Literal);
                        writer.AddToken(" ");

                        for (int i = 0; i < xmlNode.Attributes.Count; i++)
                        {
                            BuildXmlTextFromXmlNode(xmlNode.Attributes[i], writer, indent);
                            if (i != xmlNode.Attributes.Count - 1)
                            {
                                writer.AddToken(" ");
                            }
                        }

                        writer.AddToken(">", ESTOptions.Operator);
                    }
                    else
                    {
                        writer.AddToken(stIndent + "<", ESTOptions.Operator);
                        writer.AddToken(xmlNode.Name, ESTOptions.SingleByte_String_Literal);
                        writer.AddToken(">", ESTOptions.Operator);
                    }
                    writer.NewLine();
                    // Children of this element are indented one level deeper; the change affects
                    // only this call's copy of indent.
                    indent++;
                    break;

                case XmlNodeType.Attribute:
                    // Name, quotes and value get different token styles so they are colored apart
                    // in the listing.
                    writer.AddToken(xmlNode.Name, ESTOptions.SingleByte_String_Literal);

                    writer.AddToken("=\"", ESTOptions.Operator);

                    writer.AddToken(xmlNode.Value, ESTOptions.Direct_Variable);
                    writer.AddToken("\"", ESTOptions.Operator);
                    isAttribute = true;
                    break;

                case XmlNodeType.Text:
                case XmlNodeType.CDATA:
                    // Text is split into lines, dropping empty ones, and each is written with the
                    // current indent; no NewLine follows the last line, which the closing-tag code
                    // below supplies for element content.
                    string[] values = xmlNode.Value.Split(new string[] {System.Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < values.Length; i++)
                    {
                        string s = values[i];
                        writer.AddToken(stIndent + s);

                        if (i != values.Length - 1)
                        {
                            writer.NewLine();
                        }
                    }
                    break;

                // Comments keep their markers as operators and their text in comment style.
                case XmlNodeType.Comment:
                    writer.AddToken(stIndent + "<!--", ESTOptions.Operator);
                    writer.AddToken(xmlNode.Value, ESTOptions.Comment_Normal);
                    writer.AddToken("-->", ESTOptions.Operator);
                    writer.NewLine();
                    break;

                // Any other node type is written as its node name on a line of its own.
                default:
                    writer.AddToken(stIndent + xmlNode.Name, ESTOptions.SingleByte_String_Literal);
                    writer.NewLine();
                    break;
            }

            // Stops an element's attributes from being written a second time after they were
            // placed inline in its opening tag.
            if (!tagHasAttributes)
            {
                if (xmlNode.Attributes != null && xmlNode.Attributes.Count > 0)
                {
                    foreach (XmlAttribute xmlAttr in xmlNode.Attributes)
                    {
                        BuildXmlTextFromXmlNode(xmlAttr, writer, indent);
                    }
                }
            }

            if (!isAttribute)
            {
                // Children are visited in document order, each with the indent set above.
                if (xmlNode.ChildNodes != null && xmlNode.ChildNodes.Count > 0)
                {
                    foreach (XmlNode childNode in xmlNode.ChildNodes)
                    {
                        //recursive
                        BuildXmlTextFromXmlNode(childNode, writer, indent);
                    }
                }
            }

            //close open tags, because no endelement is advised...
            if (xmlNode.NodeType == XmlNodeType.Element)
            {
                // Makes sure the closing tag starts on a new line, checking the current line or,
                // when it is empty, the last completed line.
                if (writer.CurrentCodeLine != null && writer.CurrentCodeLine.ToString().Length > 0)
                {
                    if (!writer.CurrentCodeLine.ToString().EndsWith(Environment.NewLine))
                    {
                        writer.NewLine();
                    }
                }
                else
                {
                    if (!writer.CodeLines[writer.CodeLines.Count - 1].ToString().EndsWith(Environment.NewLine))
                    {
                        writer.NewLine();
                    }
                }
                // Undoes the raise from the Element case so the closing tag lines up with its
                // opening tag; e.g. an element at indent 1 has children at 2 and closes at 1.
                indent--;
                stIndent = CalculateIndentString(indent);
                writer.AddToken(stIndent + "</", ESTOptions.Operator);
                writer.AddToken(xmlNode.Name, ESTOptions.SingleByte_String_Literal);
                writer.AddToken(">", ESTOptions.Operator);
                writer.NewLine();
            }
        }

        /// <summary>
        /// One tab per level; e.g. 2 gives two tabs, and 0 or a negative value gives an empty
        /// string.
        /// </summary>
        private string CalculateIndentString(int indent)
        {
            string stIndent = string.Empty;
            for (int i = 0; i < indent; i++)
            {
                stIndent += "\t";
            }
            return stIndent;
        }

        /// <summary>
        /// Keeps one position per SignatureId: sorts by id, then removes an entry whenever the next
        /// one has the same id, without moving on, so runs of any length collapse. E.g. ids 7, 3, 7
        /// become 3, 7. The result is in ascending id order.
        /// </summary>
        private List<IStepInPosition> DeleteDuplicatesFromList(List<IStepInPosition> inputList)
        {
            inputList = inputList.OrderBy(signId => signId.SignatureId).ToList();
            for (int i = 0; i < inputList.Count - 1; )
            {
                if (inputList[i].SignatureId == inputList[i+1].SignatureId)
                {
                    inputList.RemoveAt(i);
                    continue;
                }
                i++;
            }

            return inputList;
        }

        /// <summary>
        /// Builds the step-in cell of a breakpoint row. A null array gives an empty entry; a single
        /// distinct signature gives an entry with its qualified name, call kind, target count and
        /// the shared node list; several give one text per target with name, call kind, count and a
        /// localized label.
        /// </summary>
        private BreakpointTableEntryStepInSuccessors CalculateStepInSuccessors(IStepInPosition[] StepInPositions)
        {
            BreakpointTableEntryStepInSuccessors bpStepInPositions = null;
            List<IStepInPosition> tempPositions = new List<IStepInPosition>();

            if (StepInPositions != null)
            {
                foreach (IStepInPosition pos in StepInPositions)
                {
                    tempPositions.Add(pos);
                }
                // Duplicates are removed only when there is more than one position, so a single
                // entry is kept as given.
                if (StepInPositions.Length > 1)
                {
                    tempPositions = DeleteDuplicatesFromList(tempPositions);
                }
                int iStepInCount = -1;
                KindOfCall stepInCallKind = KindOfCall.Method;
                if (tempPositions.Count == 1)
                {
                    int iSignatureID = tempPositions[0].SignatureId;
                    stepInCallKind = tempPositions[0].KindOfCall;
                    ISignature sigBP = _lmCompiledApplicationSet.GetSignatureById(iSignatureID);
                    string stSigBP = sigBP.OrgName;
                    // A method is qualified with its parent's OrgName, e.g. Run under FB_A becomes
                    // FB_A.Run.
                    if (-1 != sigBP.ParentSignatureId)
                    {
                        stSigBP = _lmCompiledApplicationSet.GetSignatureById(sigBP.ParentSignatureId).OrgName + "." + stSigBP;
                    }

                    iStepInCount = CalculateStepInCount(iSignatureID, stepInCallKind);
                    bpStepInPositions = new BreakpointTableEntryStepInSuccessors(this, stSigBP, iSignatureID, tempPositions[0].KindOfCall.ToString(),
                                                                                 iStepInCount, _bpStepInSuccessorsList, _codeSpyViewListener);
                }
                else if (tempPositions.Count > 1)
                {
                    List<string> stStepInPositions = new List<string>();
                    for (int i = 0; i < tempPositions.Count; i++)
                    {
                        string stPosition = string.Empty;
                        int iSignatureID = tempPositions[i].SignatureId;
                        stepInCallKind = tempPositions[i].KindOfCall;
                        ISignature sigBP = _lmCompiledApplicationSet.GetSignatureById(iSignatureID);
                        // Looked up before the ParentSignatureId check; used only when the
                        // signature has a parent.
                        ISignature sigNeighbour = _lmCompiledApplicationSet.GetSignatureById(sigBP.ParentSignatureId);
                        iStepInCount = CalculateStepInCount(iSignatureID, stepInCallKind);
                        string stRawSigName = sigBP.OrgName;
                        if (-1 != sigBP.ParentSignatureId)
                        {
                            stRawSigName = sigNeighbour.OrgName + "." + stRawSigName;
                        }
                        stPosition += string.Format("{0} ({1})({2} {3})", stRawSigName, tempPositions[i].KindOfCall, iStepInCount, Strings.BreakpointsTemporary);


                        // A separator is added to every text except the last.
                        if (i != tempPositions.Count - 1)
                        {
                            stPosition += ", ";
                        }

                        stStepInPositions.Add(stPosition);
                    }
                    bpStepInPositions = new BreakpointTableEntryStepInSuccessors(stStepInPositions);
                }
            }
            else
            {
                // Breakpoints without step-in positions still get an entry, so every row has a
                // step-in cell.
                bpStepInPositions = new BreakpointTableEntryStepInSuccessors();
            }

            return bpStepInPositions;
        }
        /// <summary>
        /// Adds a node to the current breakpoint's step-in list at most once.
        /// </summary>
        private void FillStepInSuccessorsList(ILanguageModelNode node)
        {
            if(!_bpStepInSuccessorsList.Contains(node))
            {
                _bpStepInSuccessorsList.Add(node);
            }
        }

        /// <summary>
        /// Counts the POUs that a call can step into and records their tree nodes in
        /// _bpStepInSuccessorsList. Method and function calls count as 1. A virtual method counts
        /// the implementations of the method of its owning interface; a virtual function scans
        /// every signature whose base chain reaches the function's parent and adds same-named
        /// subsignatures. The virtual cases return the shared list's size after adding; other call
        /// kinds return -1.
        /// </summary>
        private int CalculateStepInCount(int iSignatureId, KindOfCall kindOfCall)
        {
            int iStepInCount = -1;
            ISignature signature = null;

            switch (kindOfCall)
            {
                case KindOfCall.Method:
                case KindOfCall.Function:
                    {
                        signature = _lmCompiledApplicationSet.GetSignatureById(iSignatureId);
                        ILanguageModelNode node = FindNode(iSignatureId);
                        FillStepInSuccessorsList(node);
                        return 1;
                    }
                case KindOfCall.VirtualMethod:
                    {
                        signature = _lmCompiledApplicationSet.GetSignatureById(iSignatureId);
                        if (signature != null)
                        {
                            // The method's parent is taken as the interface whose implementers are
                            // counted; without a signature or parent the result stays -1.
                            ISignature interfaceSignature = _lmCompiledApplicationSet.GetSignatureById(signature.ParentSignatureId);
                            if (interfaceSignature != null)
                            {
                                ILMCompiledApplicationTypification lmcat = APEnvironment.LMServiceProvider.CompileService.GetTypificator(_lmCompiledApplicationSet.ApplicationGuid);
                                iStepInCount = CountImplementingPOUsMethod(lmcat, interfaceSignature, signature);
                            }
                        }
                        return iStepInCount;
                    }
                case KindOfCall.VirtualFunction:
                    {
                        //We search for implementing POUs of the interface, which owns the called method
                        signature = _lmCompiledApplicationSet.GetSignatureById(iSignatureId);
                        
                        // Every signature of the application is a candidate, so the scan cost
                        // grows with the whole signature set.
                        ISignature[] signatures = _lmCompiledApplicationSet.SignatureSet.ToArray<ISignature>();
                        ILanguageModelNode node = FindNode(iSignatureId);
                        FillStepInSuccessorsList(node);

                        foreach (ISignature sigInterface in signatures)
                        {
                            int iInterfaceId = sigInterface.BaseSignatureId;
                            bool bFound = false;
                            // Follows base links starting at each signature's base until the
                            // function's parent is reached, the chain ends at -1, or a base id
                            // does not resolve.
                            while (bFound == false && iInterfaceId != -1)
                            {
                                bFound = (iInterfaceId == signature.ParentSignatureId);
                                if (bFound == false)
                                {
                                    ISignature sigParent = _lmCompiledApplicationSet.GetSignatureById(iInterfaceId);
                                    if (sigParent == null)
                                    {
                                        break;
                                    }
                                    iInterfaceId = sigParent.BaseSignatureId;
                                }
                            }
                           
                            if (bFound == true)
                            {
                                // For each matching signature only the first subsignature with the
                                // same Name is added.
                                foreach (ISignature function in sigInterface.SubSignatures)
                                {
                                    //We search for function with the same name
                                    if (function.Name == signature.Name)
                                    {
                                        FillStepInSuccessorsList(FindNode(function.Id));
                                        break;
                                    }
                                }
                            }
                        }
                        return _bpStepInSuccessorsList.Count;
                    }
                default:
                    {
                        return -1;
                    }
            }
        }
        
        /// <summary>
        /// Finds the tree node of a signature: climbs from the current signature node to the
        /// nearest LMPouSetNode ancestor, searches its children depth-first, and if nothing is
        /// found asks the code spy view listener. The climb stops at a node without parent, and
        /// then only the listener is asked.
        /// </summary>
        private ILanguageModelNode FindNode(int iSignatureID)
        {
            ILanguageModelNode lmNode = _signatureNode;
            bool bFound = false;
            while (!bFound && lmNode.Parent != null)
            {
                bFound = (lmNode is LMPouSetNode);
                if (!bFound)
                {
                    lmNode = (lmNode.Parent as ILanguageModelNode);
                }
            }

            ILanguageModelNode result = null;

            if (bFound && lmNode.HasChildren)
            {
                int iChildCount = lmNode.ChildCount;

                bFound = false;
                int i = 0;
                // Children are tried in order and the search ends at the first subtree that
                // contains the id.
                while (!bFound && i < iChildCount)
                {
                    result = FindNode((lmNode.GetChild(i) as ILanguageModelNode), iSignatureID);
                    if (result == null)
                    {
                        i++;
                        continue;
                    }
                    bFound = true;
                }
            }
            if(result == null)
            {
                result = _codeSpyViewListener.FindNode(_lmPouSet, _lmCompiledApplicationSet.GetSignatureById(iSignatureID));
            }

            return result;
        }

        /// <summary>
        /// Depth-first search below node for a SignatureNode with the given id. Negative ids and
        /// nodes that are not SignatureNode return null without looking at their children, so a
        /// branch under any other node type is not searched.
        /// </summary>
        private ILanguageModelNode FindNode(ILanguageModelNode node, int iSignatureID)
        {
            ILanguageModelNode result = null;
            SignatureNode signNode = node as SignatureNode;
            
            if (iSignatureID < 0 || signNode == null)
            {
                return result;
            }
            else if (iSignatureID == signNode.Signature.Id)
            {
                // The starting node itself may be the match.
                return node;
            }
            else
            {
                if (node.HasChildren)
                {
                    result = null;
                    int iChildCount = node.ChildCount;
                    bool bFound = false;

                    for (int i = 0; !bFound && i < iChildCount; i++)
                    {
                        result = FindNode(node.GetChild(i) as ILanguageModelNode, iSignatureID);
                      
                        if (result == null)
                        {
                            continue;
                        }
                        bFound = true;
                        break;
                    }

                    if (bFound)
                    {
                        return result;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// ORs eFlagToCheck into the collected flags when the current signature has it; otherwise
        /// returns them unchanged.
        /// </summary>
        private SignatureFlag CheckSignatureFlags(SignatureFlag eCollectedFlags, SignatureFlag eFlagToCheck)
		{
			if (_signature.GetFlag(eFlagToCheck))
		    {
		        eCollectedFlags = eCollectedFlags | eFlagToCheck;
		    }
		    return eCollectedFlags;
		}

		private static string MakeErrorString(IMessage sigerr)
		{
			return	string.Format("Error in Line {0}, Column {1}: ", sigerr.Position, sigerr.PositionOffset)
						   + sigerr.Text;
		}

		/// <summary>
		/// Language-model XML of the signature's object, or null. It is read only for non-library
		/// signatures with a known object and an application pou set, only when the primary project
		/// contains the object and that object provides a language model, and only when it is not a
		/// structured provider or the compiler version check fails. Any exception gives null.
		/// </summary>
		private string LanguageModelText
		{
			get
			{
                if (_lmPouSet != null && Guid.Empty != _lmPouSet.ApplicationGuid
                &&  Guid.Empty != _signature.ObjectGuid && string.IsNullOrEmpty(_signature.LibraryPath))
		        {
                    try
		            {
		                if (APEnvironment.Engine.Projects.PrimaryProject != null)
		                {
		                    int dbprHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
		                    if (APEnvironment.ObjectMgr.ExistsObject(dbprHandle, _signature.ObjectGuid))
		                    {
                                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(dbprHandle, _signature.ObjectGuid);
		                        
                                if (metaObject.Object is ILanguageModelProvider)
		                        {
		                            if (!(metaObject.Object is IStructuredLanguageModelProvider)
                                    ||  !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
		                            {
		                                return (metaObject.Object as ILanguageModelProvider).GetLanguageModel();
		                            }
		                        }
		                    }
		                }
		            }
		            catch { }
		        }
		        return null;
			}
		}

		/// <summary>
		/// Rebuilds the ST listing from the current pou set, signature, compiled POU and display
		/// options, and stores the controller's offset map for GetStatementLine. It reads the
		/// fields ShowDetails sets, which assigns them before the first call.
		/// </summary>
		private void BuildSTCode()
		{
			DisassemblerCreateParams disassParams = Utils.DetermineDisassemblerParams(_lmCompiledApplicationSet);
			STCodeController stCodeController = new STCodeController(_lmPouSet, _signature, _eSTDisplayOptions, _cpou, disassParams);
			
			List<STCodeLine> stCodeLines = stCodeController.BuildSTCode();
										_htStatementsWithInstructionOffsets = stCodeController.StatementsWithInstructionOffsets;
			// Tells the view whether the optional display checkboxes apply, before the lines
			// themselves are shown.
			_signatureDetailsModelListener.ShowSTCheckboxes(stCodeController.FoundAdditionalInfo);
			_signatureDetailsModelListener.ShowSTCode(stCodeLines);

		}

        /// <summary>
        /// Collects the implementations through FindImplementingPOUsMethod, which also records
        /// their nodes; the returned number is the shared list's size, not the size of signFound.
        /// </summary>
        private int CountImplementingPOUsMethod(ILMCompiledApplicationTypification lmcat, ISignature signInterface, ISignature signMethod)
        {
            List<ISignature> signFound = new List<ISignature>();
            // Find all POUs, that implement the Interface
            FindImplementingPOUsMethod(lmcat, signInterface, signMethod, signFound);

            return _bpStepInSuccessorsList.Count;
        }

        /// <summary>
        /// Adds to signFound every signature that, itself or through its base chain, lists
        /// signInterface among its InterfaceIds, and every interface whose base is signInterface.
        /// The base chain is followed through the global scope until a match or a null entry.
        /// </summary>
        private void FindImplementingPOUsInterfaces(ILMCompiledApplicationTypification lmcat, ISignature signInterface, List<ISignature> signFound)
        {
            IScope globalScope = lmcat.CreateGlobalScope();

            //Go through all POUs
            foreach (ISignature sign in _lmCompiledApplicationSet.SignatureSet)
            {
                ISignature sig = sign;
                bool bFound = false;
                while (sig != null)
                {
                    // Check if the POU implements the interface
                    foreach (int iInterfaceId in sig.InterfaceIds)
                    {
                        if (iInterfaceId == signInterface.Id)
                        {
                            signFound.Add(sign);
                            bFound = true;
                        }
                    }
                    // Check if the POU is an interface, which inherits from the interface
                    if (sig.POUType == Operator.Interface && sig.BaseSignatureId == signInterface.Id)
                    {
                        signFound.Add(sign);
                        bFound = true;
                    }
                    if (bFound == true)
                    {
                        break;
                    }
                    // Check the parent class
                    sig = globalScope[sig.BaseSignatureId];
                }
            }
        }

        /// <summary>
        /// For each implementer found: a POU is walked together with its bases, recording the first
        /// subsignature with the method's name at each level; an interface that derives from
        /// signInterface is handled by recursing with that interface, so its own implementers are
        /// included too.
        /// </summary>
        private void FindImplementingPOUsMethod(ILMCompiledApplicationTypification lmcat, ISignature signInterface, ISignature signMethod, List<ISignature> signFound)
        {
            List<ISignature> POUsList = new List<ISignature>();
            FindImplementingPOUsInterfaces(lmcat, signInterface, POUsList);

            IScope globalScope = lmcat.CreateGlobalScope();

            // Find all methods of the found POUs, that match the method 
            foreach (ISignature sign in POUsList)
            {
                // Methods are defined in POUs
                if (sign.POUType == Operator.POU)
                {
                    ISignature sig = sign;
                    // Find declared methods
                    while(sig != null)
                    {
                        foreach (ISignature method in sig.SubSignatures)
                        {
                            if (method.Name == signMethod.Name)
                            {
                                signFound.Add(method);
                                FillStepInSuccessorsList(FindNode(method.Id));
                                break;
                            }
                        }

                        // The as-cast to ISignature6 ends the walk when the base is missing or
                        // does not implement that interface.
                        sig = _lmCompiledApplicationSet.GetSignatureById(sig.BaseSignatureId) as ISignature6;
                    }
                }
                // Methods are defined in the interface
                else if (sign.POUType == Operator.Interface)
                {
                    FindImplementingPOUsMethod(lmcat, sign, signMethod, signFound);
                }
            }
        }

        #region Methods for color calculation

        /// <summary>
        /// Limits v to the range [a, b].
        /// </summary>
        private static double Clamp(double v, double a, double b)
        {
            if (v < a) return a;
            if (v > b) return b;
            return v;
        }

        private static double Clamp01(double v)
        {
            return Clamp(v, 0, 1);
        }

        /// <summary>
        /// Hue in degrees from 0 to 360; saturation and value from 0 to 1.
        /// </summary>
        private struct HSV
        {
            public double h;
            public double s;
            public double v;
        }

        /// <summary>
        /// Sector-based HSV to RGB conversion: the hue picks one of six 60° sectors and the
        /// fraction within it blends p, q and t. E.g. h = 200, s = 0.5, v = 1 gives sector 3,
        /// fraction 0.33, so R = p = 0.5, G = q ≈ 0.83, B = 1.
        /// </summary>
        private static Color HSVToRGB(HSV hsv)
        {
            double H = Clamp(hsv.h, 0f, 360f);
            double S = Clamp01(hsv.s);
            double V = Clamp01(hsv.v);
            double R;
            double G;
            double B;
            // Zero saturation gives a grey with all channels equal to the value.
            if (S <= 0)
            {
                // achromatic (grey)
                double c = V;
                R = G = B = c;
            }
            else
            {
                double sectorPos = H / 60.0;
                int sectorNumber = (int)Math.Floor(sectorPos);
                // get the fractional part of the sector
                double fractionalSector = sectorPos - sectorNumber;

                // calculate values for the three axes of the color.
                double p = V * (1 - S);
                double q = V * (1 - (S * fractionalSector));
                double t = V * (1 - (S * (1 - fractionalSector)));

                switch (sectorNumber)
                {
                    case 0:
                        R = V;
                        G = t;
                        B = p;
                        break;

                    case 1:
                        R = q;
                        G = V;
                        B = p;
                        break;

                    case 2:
                        R = p;
                        G = V;
                        B = t;
                        break;

                    case 3:
                        R = p;
                        G = q;
                        B = V;
                        break;

                    case 4:
                        R = t;
                        G = p;
                        B = V;
                        break;

                    case 5:
                        R = V;
                        G = p;
                        B = q;
                        break;

                    // Hue 360 falls into sector 6 and is treated like sector 0.
                    case 6:
                        R = V;
                        G = t;
                        B = p;
                        break;

                    default:
                        R = G = B = 0;
                        Debug.Fail(string.Format("Unexpected hue {0} in HSV", H));
                        break;
                }
            }
            // Channels are scaled by 256 and clamped, so 1.0 maps to 255 and 0.5 maps to 128.
            int ir = (int)Clamp(R * 256.0, 0, 255);
            int ig = (int)Clamp(G * 256.0, 0, 255);
            int ib = (int)Clamp(B * 256.0, 0, 255);
            return Color.FromArgb(ir, ig, ib);
        }

        /// <summary>
        /// Converts a color to HSV with hue in degrees; grey gives hue 0 and black gives saturation
        /// 0. E.g. the seed color 255/229/230: the maximum is R, so hue = 60·(229−230)/26 ≈ −2.3,
        /// wrapped to about 357.7.
        /// </summary>
        private static HSV RGBToHSV(Color c)
        {
            double R = c.R / 255.0;
            double G = c.G / 255.0;
            double B = c.B / 255.0;

            double MIN = new double[] { R, G, B }.Min();
            double MAX = new double[] { R, G, B }.Max();
            double DELTA = MAX - MIN;

            // Calculate hue

            double hue;
            if (MAX == MIN)
            {
                hue = 0;
            }
            else if (MAX == R)
            {
                hue = 60.0 * (G - B) / DELTA;
            }
            else if (MAX == G)
            {
                hue = 60.0 * (2.0 + (B - R) / DELTA);
            }
            else
            {
                hue = 60.0 * (4.0 + (R - G) / DELTA);
            }
            if (hue < 0)
            {
                hue += 360;
            }

            // Calculate saturation
            double saturation;
            if (MAX == 0)
            {
                saturation = 0;
            }
            else
            {
                saturation = DELTA / MAX;
            }

            // Calculate value
            double value = MAX;

            return new HSV()
            {
                h = Clamp(hue, 0, 360),
                s = Clamp01(saturation),
                v = Clamp01(value)
            };
        }

        /// <summary>
        /// Calculate the next different color concerning the last color.
        /// Ensure that the difference in the hue is at least 180°
        /// </summary>
        private Color GetNextColor()
        {
            // Keeps saturation and value of the last color and moves the hue on by 180° plus a
            // random 0–90°, wrapping past 360. E.g. from the seed hue 357.7 the distance to 360 is
            // 2.3, so the else branch gives 177.7 plus the random part; from hue 30 with a random
            // 50, 330 > 230, so the hue becomes 260.
            HSV lastHSV = RGBToHSV(_lastColor);
            double newHue = lastHSV.h;
            //make sure we don't operate above a 360° angle
            if (newHue == 360)
            {
                newHue = 0;
            }

            double distanceTo360 = 360 - newHue;
            float RandomHue = (float)(new Random().NextDouble() * 90);
            // The first branch applies only when adding 180° plus the random part stays below 360.
            if (distanceTo360 > (RandomHue + (180f)))
            {
                newHue += (180 + RandomHue);
            }
            else
            {
                // Wrap-around: the part of the 180° step beyond 360 is carried over from 0, then
                // the random part is added.
                double rest = 180 - distanceTo360;

                newHue = 0;
                newHue += rest;
                newHue += RandomHue;
            }

            Color newColor = HSVToRGB(new HSV() { h = newHue, s = lastHSV.s, v = lastHSV.v });
            // Becomes the base for the next call, so consecutive colors differ strongly in hue.
            _lastColor = newColor;
            return newColor;
        }
        #endregion methods for color calculation

        
        #region Implementation of ISignatureDetailsViewListener

        /// <summary>
        /// A different pou was selected!
        /// </summary>
        /// <param name="signature">Signature of the new selected pou</param>
        public void ShowDetails(ISignature signature, SignatureNode signatureNode, ILMCompiledApplicationSet lmCompiledApplicationSet, ICodeSpyViewListener codeSpyViewListener)
        {
            // Full refresh for a newly selected signature. The fields are set first because every
            // Process, Determine and Build method reads them; then the ST code, language model,
            // misc table, virtual table and breakpoints are rebuilt and handed to the view.
            _lmCompiledApplicationSet = lmCompiledApplicationSet;
            if (lmCompiledApplicationSet != null)
            {
                _gdApplication = _lmCompiledApplicationSet.ApplicationGuid;
                // For a POU the compiled code belongs to its __MAIN subsignature, so that compiled
                // POU is shown.
                if (signature.POUType == Operator.POU)
                {
                    ISignature signatureMain = signature.GetSubSignature("__MAIN");
                    _cpou = lmCompiledApplicationSet.GetCompiledPOUById(signatureMain.Id);
                }
                else
                {
                    _cpou = lmCompiledApplicationSet.GetCompiledPOUById(signature.Id);
                }
            }

            _eWhichPouSet = signatureNode.KindOf;
            _signatureNode = signatureNode;
            _codeSpyViewListener = codeSpyViewListener;
            _signature = signature;
            _lmPouSet = signatureNode.LMPouSet;
            BuildSTCode();
            // An empty or missing language model hides its tab instead of showing an empty
            // listing.
            string stLanguagemodel = LanguageModelText;
            if (string.IsNullOrEmpty(stLanguagemodel))
            {
                _signatureDetailsModelListener.SetVisible(EEditorPosition.LanguageModel, false);
            }
            else
            {
                _signatureDetailsModelListener.SetVisible(EEditorPosition.LanguageModel, true);
                List<STCodeLine> lines = ProcessLanguageModelText(stLanguagemodel);
                _signatureDetailsModelListener.ShowLanguageModelText(lines);
            }

            MiscTableModel tableModel = new MiscTableModel();
            DetermineMisc(tableModel);
            _signatureDetailsModelListener.SetTableModel(tableModel);


            VftTableModel vftTableModel = new VftTableModel();
            ProcessVftTable(vftTableModel);
            _signatureDetailsModelListener.SetTableModel(vftTableModel);

            _breakpointModel = new BreakpointsTableModel();
            ProcessBreakpoints(_breakpointModel);

            _signatureDetailsModelListener.SetTableModel(_breakpointModel);

            // The graph is regenerated only when the view has no image yet or
            // UpdateControlFlowGraph asked for it; otherwise the earlier image stays.
            _signatureDetailsModelListener.SetVisible(EEditorPosition.ControlFlowGraph, true);
            if (!_signatureDetailsModelListener.FlowImageExists() || _bUpdateControlFlow)
            {
                ProcessControlFlowGraph(signature);
                _bUpdateControlFlow = false;
            }
        }

        /// <summary>
        /// Replaces only the compiled POU and rebuilds the ST listing; the other tables keep their
        /// content.
        /// </summary>
        public void ShowDetails(ICompiledPOU cpou)
        {
            _cpou = cpou;
            BuildSTCode();
        }

        /// <summary>
        /// Opens the signature detail view from left click on offsets in the virtual table
        /// </summary>
        /// <param name="iSignatureId">SignatureID of the selected offset</param>
        /// <param name="iParentSignatureID">SignatureID of the parent (may be an interface, but also may be anoter interface!)</param>
        public void ShowDetails(int iSignatureId, int iParentSignatureID)
        {
            // -1 means no target; navigation only happens once an id has been found.
            int iSignature = -1;
            ILanguageModelNode lmNode = null;
            ISignature sigOffset = _lmCompiledApplicationSet.GetSignatureById(iSignatureId);
            // With a parent id, the slot's name is looked up in the parent interface and then up
            // its base interfaces by case-insensitive OrgName; a parent that is not an interface
            // leaves iSignature at -1. Without a parent id the given id is used directly.
            if (0 <= iParentSignatureID)
            {
                ISignature sigParent = _lmCompiledApplicationSet.GetSignatureById(iParentSignatureID);
                if (Operator.Interface == sigParent.POUType)
                {
                    int i = 0;
                    ISignature[] sigChild = null;
                    bool bFound = false;
                    while (!bFound && null != sigParent)
                    {
                        i = 0;
                        sigChild = sigParent.SubSignatures;
                        while (!bFound && i < sigChild.Length)
                        {
                            bFound = sigOffset.OrgName.Equals(sigChild[i].OrgName, System.StringComparison.OrdinalIgnoreCase);
                            if (!bFound)
                            {
                                ++i;
                            }
                        }
                        if (!bFound)
                        {
                            ISignature2 sigInterface = sigParent as ISignature2;
                            if (-1 != sigInterface.BaseSignatureId)
                            {
                                sigParent = _lmCompiledApplicationSet.GetSignatureById(sigInterface.BaseSignatureId);
                            }
                            else
                            {
                                // If the base chain ends without a match, navigation is abandoned.
                                System.Diagnostics.Debug.Assert(false, "The parent object doesn't have the method we search for");
                                return;
                            }
                        }
                    }
                    if (bFound)
                    {
                        iSignature = sigChild[i].Id;
                    }
                }
            }
            else
            {
                iSignature = iSignatureId;
            }

            if (-1 != iSignature)
            {
                // Navigates the code spy tree to the found signature, if it has a node there.
                lmNode = _codeSpyViewListener.FindNode(_lmPouSet, _lmCompiledApplicationSet.GetSignatureById(iSignature));
                if (lmNode != null)
                {
			        _codeSpyViewListener.ShowDetails(lmNode, true);
                }
            }
        }

        public void ShowCrossReferences(string stName)
        {
            // Does nothing before a full ShowDetails has set the listener.
            _codeSpyViewListener?.ShowCrossReferences(stName, _signatureNode, _lmCompiledApplicationSet);
        }

		/// <summary>
		/// Sort and Export act on the breakpoint model created by the last full ShowDetails.
		/// </summary>
		public void Sort( int iWwhichColumn )
		{
			_breakpointModel.SortByColumn(iWwhichColumn);
		}
		public void Export( string stFilePath )
		{
			Export(_breakpointModel, stFilePath);
		}

        /// <summary>
        /// Checks if this POU is meant by the given signature or if it still has an original state to it
        /// </summary>
        /// <param name="changedSignatures">Dictionary of changedSignatures by id</param>
        /// <param name="eWhichPouSet"></param>
        /// <param name="signatureNode">the corresponding SignatureNode</param>
        /// <param name="newSignature">the corresponding new signature</param>
        /// <returns>True the signature was changed, otherwise false</returns>
		public bool Represents(List<ISignature> changedSignatures, ELMPouSetsType eWhichPouSet, out SignatureNode signatureNode, out ISignature newSignature)
		{
            signatureNode = null;
            newSignature = null;
            bool bRepresents = false;
			// Matches when the pou set kind agrees and a changed signature has the same object
			// guid, with both outside any library (empty LibraryPath); the first match is
			// returned.
			if (eWhichPouSet == _eWhichPouSet)
			{
                foreach (ISignature sig in changedSignatures)
				{
				    if (sig.LibraryPath == string.Empty
				    &&  _signature.LibraryPath == string.Empty
				    &&  sig.ObjectGuid == _signature.ObjectGuid)
                    {
                        bRepresents = true;
                        signatureNode = _signatureNode;
						newSignature = sig;
                        break;
                    }
				}
			}

            return bRepresents;
		}

        /// <summary>
        /// Looks up the current signature's checksum among the changed signatures; true only with a
        /// hit, which also returns the new signature and the node.
        /// </summary>
        public bool Represents(Dictionary<uint, ISignature> hsChangedSignatures, ELMPouSetsType eWhichPouSet, out SignatureNode signatureNode, out ISignature newSignature)
        {
            signatureNode = null;
            newSignature = null;
            bool bRepresents = false;
            if (eWhichPouSet == _eWhichPouSet)
            {
                ISignature3 signature3 = _signature as ISignature3;
                if (signature3 != null)
                {
                    bRepresents = true;
                    hsChangedSignatures.TryGetValue(signature3.Checksum, out newSignature);
                    if (newSignature == null)
                        bRepresents = false;
                    else
                        signatureNode = _signatureNode;
                }
            }
            return bRepresents;
        }

        /// <summary>
        /// Returns true whenever the kind matches and the compiled POU has a checksum, even when
        /// that checksum is not in htChangedPOUs; newPou is null in that case.
        /// </summary>
        public bool Represents(Dictionary<uint, ICompiledPOU> htChangedPOUs, ELMPouSetsType eWhichPouSet, out ICompiledPOU newPou)
        {
            newPou = null;
            bool bRepresents = false;
            if (eWhichPouSet == _eWhichPouSet)
            {
                ICompiledPOU3 compPou = _cpou as ICompiledPOU3;
                if (compPou != null)
                {
                    bRepresents = true;
                    htChangedPOUs.TryGetValue(compPou.Checksum, out newPou);
                }
            }
            return bRepresents;
        }

        /// <summary>
        /// Identity by checksum: both signatures must implement ISignature3 and their checksums
        /// must be equal.
        /// </summary>
        public bool Represents(ISignature signature, ELMPouSetsType eWhichPouSet, out SignatureNode signatureNode)
        {
            signatureNode = null;
            if (eWhichPouSet != _eWhichPouSet)
            {
                return false;
            }

            bool bRepresents = false;
            ISignature3 sigSingature3 = signature as ISignature3;
            ISignature3 self_signature3 = _signature as ISignature3;
            if (sigSingature3 != null && self_signature3 != null && sigSingature3.Checksum == self_signature3.Checksum)
            {
                bRepresents = true;
                signatureNode = _signatureNode;

            }
            return bRepresents;
        }

        public bool Represents(Guid gdApplication, out SignatureNode signatureNode)
        {
            return Represents(gdApplication, _eWhichPouSet, out signatureNode);
        }

        /// <summary>
        /// True for the same application guid and pou set kind; only then is the node returned.
        /// </summary>
        public bool Represents(Guid gdApplication, ELMPouSetsType eWhichPouSet, out SignatureNode signatureNode)
        {
            bool bRepresents = (gdApplication == _gdApplication) && (eWhichPouSet == _eWhichPouSet);
            signatureNode = (bRepresents) ? _signatureNode : null;
            return bRepresents;
        }

        /// <summary>
        /// Something in the display options was changed.
        /// Because of this we got to update the visibility of a lot of code lines...
        /// </summary>
        public void STDisplayOptionsSelected(ESTDisplayOptions eWhichDisplayOption)
        {
            // Rebuilds the ST listing with the new options; the other tables are not touched.
            _eSTDisplayOptions = eWhichDisplayOption;
            BuildSTCode();

        }

        public void Dispose(IView view)
        {
            // Does nothing before a full ShowDetails has set the listener.
            _codeSpyViewListener?.DisposeView(view);
        }

        /// <summary>
        /// Returns the stored value for an instruction offset, or -1 when the offset is unknown or
        /// no ST code has been built yet.
        /// </summary>
        public int GetStatementLine(int iOffset)
        {
            int iReturn = -1;
            if (_htStatementsWithInstructionOffsets != null && _htStatementsWithInstructionOffsets.ContainsKey(iOffset))
            {
                _htStatementsWithInstructionOffsets.TryGetValue(iOffset, out iReturn);
            }
            return iReturn;
        }

        public Image GetOriginalControlFlowImage()
        {
            return _imgOriginalControlFlowImage;
        }

        /// <summary>
        /// Only sets the flag; the graph is regenerated on the next full ShowDetails.
        /// </summary>
        public void UpdateControlFlowGraph()
        {
            _bUpdateControlFlow = true;
        }

		/// <summary>
		/// Scales from the original size, e.g. 800×600 at 1.5 gives 1200×900; nothing happens
		/// before a graph image exists.
		/// </summary>
		public void SetZoom(float zoomPercentage)
		{
            if (_imgOriginalControlFlowImage != null)
            {
                int iImageX = (int)(_imgOriginalControlFlowImage.Width * zoomPercentage);
                int iImageY = (int)(_imgOriginalControlFlowImage.Height * zoomPercentage);
                int[] size = { iImageX, iImageY };

                _signatureDetailsModelListener.SetImageSize(size, _imgOriginalControlFlowImage);
            }
		}

        #endregion region of implementation interface ISignatureDetailsViewListener

        #region Weitere Event Handler

        /// <summary>
        /// Clears the graphviz folder's files when the engine exits.
        /// </summary>
        private void OnElreviaExit()
        {
            CleanUpGraphvizFolder();
        }

        #endregion

    }
}
