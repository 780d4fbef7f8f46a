/*
 * Gathers diagnostic details about one compiled application and hands them to a model listener, as
 * text blocks and as a memory segment table. ShowDetails is the entry point. It stores the
 * application guid and, when the pou set is a compiled application set, runs the Determine methods
 * in a fixed order. Each Determine method scans the set's signatures, POUs or tasks, builds a
 * string and passes it to one Show method on the listener. ProcessMemorySegments runs last: it
 * fetches the compiled set again by the stored guid, turns each data segment into a SegmentNode
 * row plus a list of GapsNode rows, and collects them in a MemorySettingsContext that goes to
 * SetTableModel. The stored guid and the KindOf value let Represents tell whether this controller
 * already shows a given application and pou set kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.CompiledApplicationSet
{
    /// <summary>
    /// Controller for the compiled application set detail view. It keeps no results between calls;
    /// each ShowDetails call rebuilds every text block and a new memory context and pushes them to
    /// the listener.
    /// </summary>
    class LMCompiledApplicationSetDetailsController : AbstractCodeSpyController, ILMCompiledApplicationSetDetailsViewListener
    {
        /// <summary>
        /// Receives every result this controller produces. It is set once in the constructor and
        /// used by each Determine method and by ShowDetails.
        /// </summary>
        private ILMCompiledApplicationSetDetailsModelListener _lmCompiledApplicationSetDetailsModelListener;
        /// <summary>
        /// Set by ShowDetails and read by ProcessMemorySegments and Represents. It stays Guid.Empty
        /// until the first ShowDetails call.
        /// </summary>
        private System.Guid _gdApplication;
        /// <summary>
        /// Written only through the KindOf setter and compared in Represents.
        /// </summary>
        private ELMPouSetsType _eLMPouSetsType;

        internal LMCompiledApplicationSetDetailsController(ILMCompiledApplicationSetDetailsModelListener lmCompiledApplicationSetDetailsModelListener)
        {
            _lmCompiledApplicationSetDetailsModelListener = lmCompiledApplicationSetDetailsModelListener;
        }

        /// <summary>
        /// Reads _gdApplication, so it only works after ShowDetails has stored the guid. If the
        /// query is missing, its DataManager does not implement IDataManager4, or the set has no
        /// memory settings, the context is left as constructed: SegmentsTableModel null,
        /// SegmentsCount 0 and no gap lists.
        /// </summary>
        private void ProcessMemorySegments(MemorySettingsContext context)
        {
            MemSettingsSegmentsTableModel memSettingsSegmentsTableModel = new MemSettingsSegmentsTableModel();

            ILMCompiledApplicationQuery lmCompiledApplicationQuery = APEnvironment.LMServiceProvider.CompileService.QueryCompiledApplicationSet(_gdApplication);
            ILMCompiledApplicationSet lmCompiledApplicationSet = APEnvironment.LMServiceProvider.CompileService.GetCompiledApplicationSet(_gdApplication);

            // The `as` cast yields null both when there is no query and when its DataManager is
            // not an IDataManager4, and both cases skip the segment scan below.
            IDataManager4 dataManager4 = (lmCompiledApplicationQuery != null ? lmCompiledApplicationQuery.DataManager : null) as IDataManager4;
            IMemorySettings memorySettings = lmCompiledApplicationSet != null ? lmCompiledApplicationSet.MemorySettings : null;

            if (dataManager4 != null && memorySettings != null)
            {
                context.DataSegmentSize = memorySettings.DataSegmentSize;
                context.RetainInOwnSegment = memorySettings.RetainInOwnSegment;
                // The running index becomes each row's segment number and, after the loop,
                // SegmentsCount. Gap lists are added in the same order, so GetGapsNodes(i) belongs
                // to segment row i.
                int iSegmentIndex = 0;
                foreach (IDataSegment dataSegment in dataManager4.DataSegments)
                {
                    int iSegment = iSegmentIndex;
                    ushort usArea = dataSegment.Area;
                    int iAddress = dataSegment.Address;
                    int iSize = dataSegment.Size;
                    string stType = string.Empty;

                    // The flags are tested in this order and the first match wins. A segment with
                    // both F_DATA and F_RETAIN is shown as "Data", and a segment with none of
                    // these flags gets an empty type string.
                    if ((dataSegment.Flags & DataSegmentFlags.F_DATA) > 0)
                        stType = "Data";
                    else if ((dataSegment.Flags & DataSegmentFlags.F_CONSTANT) > 0)
                        stType = "Constant";
                    else if ((dataSegment.Flags & DataSegmentFlags.F_INPUT) > 0)
                        stType = "Input";
                    else if ((dataSegment.Flags & DataSegmentFlags.F_OUTPUT) > 0)
                        stType = "Output";
                    else if ((dataSegment.Flags & DataSegmentFlags.F_MEMORY) > 0)
                        stType = "Memory";
                    else if ((dataSegment.Flags & DataSegmentFlags.F_RETAIN) > 0)
                        stType = "Retain";
                    else if ((dataSegment.Flags & DataSegmentFlags.F_CODE) > 0)
                        stType = "Code";

                    List<GapsNode> gapsNodes = new List<GapsNode>();
                    // Starts at the segment size and subtracts every gap's size, wherever the gap
                    // lies. For example, a segment of size 1000 with gaps of 100 and 50 gives 850.
                    int iHighestUsedAddress = dataSegment.Size;
                    int iGapsCount = 0;
                    foreach (IMemManGap memManGap in dataSegment.Gaps)
                    {
                        iGapsCount++;
                        iHighestUsedAddress -= memManGap.Size;
                        gapsNodes.Add(new GapsNode(memManGap.Offset, memManGap.Size));
                    }

                    // lmCompiledApplicationQuery is non-null here, because dataManager4 could only
                    // be obtained from it. The manager is looked up for every segment, but its
                    // SizeAllocated is read only for segments flagged F_ALLOCATED; all others
                    // report 0.
                    IMemoryManager memoryManager = lmCompiledApplicationQuery.GetMemoryManager(dataSegment.Area);
                    int iAllocatedSpace = 0;
                    if ((dataSegment.Flags & DataSegmentFlags.F_ALLOCATED) > 0)
                        iAllocatedSpace = memoryManager.SizeAllocated;

                    SegmentNode segmentNode = new SegmentNode(iSegment, usArea, iAddress, iSize, stType, iAllocatedSpace, iHighestUsedAddress, iGapsCount);
                    memSettingsSegmentsTableModel.AddNode(segmentNode);
                    // The gap list is added even when empty, so gap lists keep the same positions
                    // as segment rows.
                    context.AddGapNodes(gapsNodes);

                    iSegmentIndex++;
                }

                // Both values are set only after the loop, so a segment list with no entries
                // yields an empty table model and a count of 0.
                context.SegmentsTableModel = memSettingsSegmentsTableModel;
                context.SegmentsCount = iSegmentIndex;
            }
        }

        /// <summary>
        /// Makes two counting passes and sends the text to ShowStatistics. The first pass runs over
        /// AllPOUs and counts POUs flagged ACCESSES_PROCESSIMAGE and POUs whose signature has no
        /// library path. The second pass runs over AllSignaturesFlat and counts signatures without
        /// a library path by POU type.
        /// </summary>
        private void DetermineStatistics(ILMCompiledApplicationSet comcon)
        {
            StringBuilder sb = new StringBuilder();

            int iFBsUsingProcessImage = 0, iApplicationPOUsOutOfLibs = 0;
            // Copies AllPOUs into a list so its Count can go into the header line.
            List<ICompiledPOU4> lstPOUs = new List<ICompiledPOU4>(comcon.AllPOUs);
            foreach (ICompiledPOU4 pou4 in lstPOUs)
            {
                if (pou4.GetFlag(CompiledPOUFlags.ACCESSES_PROCESSIMAGE))
                    iFBsUsingProcessImage += 1;

                ISignature signature = comcon.GetSignatureById(pou4.SignatureId);
                // A POU counts as outside libraries only when its signature resolves and has a
                // null or empty LibraryPath; a POU whose signature is not found is not counted.
                if (signature != null && String.IsNullOrEmpty(signature.LibraryPath))
                    iApplicationPOUsOutOfLibs += 1;
            }

            string stApplicationName = APEnvironment.LMServiceProvider.LanguageModelProviderService.GetApplicationNameByGuid(comcon.ApplicationGuid);
            sb.AppendFormat("Application {0} contains {1} pous, {2} access IO-Data, {3} are out of libs\n", stApplicationName, lstPOUs.Count, iFBsUsingProcessImage, iApplicationPOUsOutOfLibs);

            int iPrograms, iFunctionBlocks, iFunctions, iMethods, iDataTypes, iGlobalVarLists, iInterfaces, iUnknown;

            // All eight counters start at zero, so a type that never occurs still prints as 0.
            iPrograms = iFunctionBlocks = iFunctions = iMethods = iDataTypes = iGlobalVarLists = iInterfaces = iUnknown = 0;
            LList<ISignature> signaturesInstanceOnlyOut = new LList<ISignature>();
            LList<ISignature> signaturesOnlineChange = new LList<ISignature>();
            foreach (ISignature signature in comcon.AllSignaturesFlat)
            {
                if (signature.GetFlag(SignatureFlag.ONLINE_CHANGED))
                    signaturesOnlineChange.Add(signature);

                ICompiledPOU compiledPOU = comcon.GetCompiledPOUById(signature.Id);
                if (compiledPOU != null && compiledPOU.GetFlag(CompiledPOUFlags.INSTANCE_ONLY_OUT))
                    signaturesInstanceOnlyOut.Add(signature);

                // Library signatures are skipped entirely. Any POU type other than the seven
                // listed cases is counted as unknown.
                if (string.IsNullOrEmpty(signature.LibraryPath))
                    switch (signature.POUType)
                    {
                        case Operator.Program:
                            iPrograms += 1;
                            break;
                        case Operator.FB:
                            iFunctionBlocks += 1;
                            break;
                        case Operator.Function:
                            iFunctions += 1;
                            break;
                        case Operator.Method:
                            iMethods += 1;
                            break;
                        case Operator.DUT:
                            iDataTypes += 1;
                            break;
                        case Operator.GVL:
                            iGlobalVarLists += 1;
                            break;
                        case Operator.Interface:
                            iInterfaces += 1;
                            break;
                        default:
                            iUnknown += 1;
                            break;
                    }

                if (signature.POUType == Operator.FB && String.IsNullOrEmpty(signature.LibraryPath))
                {
                    ILMCompiledApplicationQuery lmcaq = comcon as ILMCompiledApplicationQuery;
                    if (lmcaq != null)
                    {
                        IVariable[] vars;
                        ISignature[] sigs;
                        string[] instNames = lmcaq.InstancePaths(signature, out vars, out sigs, true, false, true);

                        bool bPathContainsUnderscore = false;
                        foreach (string stInstancePath in instNames)
                        {
                            if (stInstancePath.Contains("__"))
                            {
                                bPathContainsUnderscore = true;
                                break;
                            }
                        }
                    }
                }
            }

            // The per-type summary is written in German, as the rest of this block's output is
            // not.
            sb.AppendFormat("\r\nOhne Bibliotheken enthält die Applikation:\r\n{0} Programme\r\n{1} Funktionsblöcke\r\n{2} Funktionen\r\n{3} Methoden\r\n{4} Datentypen\r\n{5} Global Variablenlisten\r\n{6} Interfaces\r\n{7} weiss nicht\r\n", iPrograms, iFunctionBlocks, iFunctions, iMethods, iDataTypes, iGlobalVarLists, iInterfaces, iUnknown);

            _lmCompiledApplicationSetDetailsModelListener.ShowStatistics(sb.ToString());
        }


        /// <summary>
        /// Prefers the ids from the downloaded application service. Only when its code id is
        /// Guid.Empty are both ids fetched from the compile service instead, so a non-empty
        /// downloaded data id is overwritten in that case too.
        /// </summary>
        private void DetermineMisc(ILMCompiledApplicationSet lmCompiledApplicationSet)
        {
            StringBuilder sb = new StringBuilder();

            System.Guid gdCodeId;
            System.Guid gdDataId;
            APEnvironment.LMServiceProvider.DownloadedApplicationService.GetDownloadIds(lmCompiledApplicationSet.ApplicationGuid, out gdCodeId, out gdDataId);
            if (gdCodeId == System.Guid.Empty)
                APEnvironment.LMServiceProvider.CompileService.GetCompiledIds(lmCompiledApplicationSet.ApplicationGuid, out gdCodeId, out gdDataId);

            sb.AppendFormat("Code Identification: {0}\r\n", gdCodeId);
            sb.AppendFormat("Data Identification: {0}\r\n", gdDataId);


            _lmCompiledApplicationSetDetailsModelListener.ShowMisc(sb.ToString());
        }

        /// <summary>
        /// For each task, by its position in TaskSet, lists the process image locations the
        /// cross-reference table holds for that position. It then lists every signature referenced
        /// by more than one task.
        /// </summary>
        private void DetermineTaskReferences(ILMCompiledApplicationSet lmCompiledApplicationSet)
        {
            IDirectVariableCrossRefTable2 directVariableCrossRefTable2 = lmCompiledApplicationSet.DirectVariableTable as IDirectVariableCrossRefTable2;
            List<ITaskInfo> lstTaskInfos = new List<ITaskInfo>(lmCompiledApplicationSet.TaskSet);
            StringBuilder sb = new StringBuilder();
            // The loop index, not any task id, is passed to GetProcessImageLocations, so the
            // table's entries must follow the order of TaskSet.
            for (int iTaskIndex = 0; iTaskIndex < lstTaskInfos.Count; iTaskIndex++)
            {
                ITaskInfo taskInfo = lstTaskInfos[iTaskIndex];
                sb.AppendFormat("\r\nTask {0} references the following data in process image:\r\n", taskInfo.TaskName);
                foreach (IProcessImageLocation processImageLocation in directVariableCrossRefTable2.GetProcessImageLocations(iTaskIndex))
                {
                    // The bit offset is the byte offset times 8 plus the bit number. For example,
                    // offset 3 and bit 5 give 29, printed with D8 as 00000029; the size is padded
                    // to four digits.
                    sb.AppendFormat("\tArea: {0}\t BitOffset: {1:D8}\t Bitsize:{2:D4}\t Location:{3}\t Access:{4}\r\n", processImageLocation.DataLocation.Area, processImageLocation.DataLocation.Offset * 8 + processImageLocation.DataLocation.BitNr, processImageLocation.Size, processImageLocation.AddressLocation, processImageLocation.Access);
                }
            }
            sb.AppendLine("\r\nThe following pous are called in more than one task:\r\n");

            foreach (ISignature signature in lmCompiledApplicationSet.AllSignaturesFlat)
            {
                // Only signatures whose TaskReferenceList has at least two entries are listed.
                if (signature.TaskReferenceList.Length > 1)
                {
                    // Builds names as Parent.Name@LibraryPath. The parent prefix appears only when
                    // ParentSignatureId is not -1 and the parent resolves, and the library suffix
                    // only when LibraryPath is non-empty. DetermineDownloadedPOUs and
                    // DetermineSignaturesOnlineChange use the same format.
                    string stName = string.Empty;
                    if (signature.ParentSignatureId != -1)
                    {
                        ISignature parentSignature = lmCompiledApplicationSet.GetSignatureById(signature.ParentSignatureId);
                        if (parentSignature != null)
                            stName = parentSignature.OrgName + ".";
                    }
                    stName += signature.OrgName;
                    if (!string.IsNullOrEmpty(signature.LibraryPath))
                        stName += "@" + signature.LibraryPath;

                    sb.AppendLine(stName);
                }
            }
            _lmCompiledApplicationSetDetailsModelListener.ShowTaskReferences(sb.ToString());
        }

        /// <summary>
        /// Among function blocks without a library path whose instance paths contain no "__", picks
        /// the one with the most instance paths and lists its paths. The strict &lt; keeps the
        /// first of equal counts. Because the maximum starts at -1, an FB with zero instances can
        /// still be picked. If nothing qualifies, an empty string is sent.
        /// </summary>
        private void DeterminePOUCalledMost(ILMCompiledApplicationSet lmCompiledApplicationSet)
        {
            StringBuilder sb = new StringBuilder();
            ISignature maxInstanceSignature = null;
            string[] arrInstanceNames = null;
            int iMaxInstances = -1;

            foreach (ISignature signature in lmCompiledApplicationSet.AllSignaturesFlat)
            {
                if (signature.POUType == Operator.FB && String.IsNullOrEmpty(signature.LibraryPath))
                {
                    // If the set does not also implement ILMCompiledApplicationQuery, no FB
                    // qualifies and the result is empty.
                    ILMCompiledApplicationQuery lmcaq = lmCompiledApplicationSet as ILMCompiledApplicationQuery;

                    if (lmcaq != null)
                    {
                        IVariable[] vars;
                        ISignature[] sigs;
                        // Only the returned path strings are used; the variables and signatures
                        // from the out parameters are ignored. The same boolean arguments are
                        // passed in all three InstancePaths calls in this class.
                        string[] instNames = lmcaq.InstancePaths(signature, out vars, out sigs, true, false, true);

                        bool bPathContainsUnderscore = false;
                        // A single path containing "__" removes the whole FB from consideration,
                        // whatever its count.
                        foreach (string stInstancePath in instNames)
                        {
                            if (stInstancePath.Contains("__"))
                            {
                                bPathContainsUnderscore = true;
                                break;
                            }
                        }

                        if (!bPathContainsUnderscore)
                        {
                            if (iMaxInstances < instNames.Length)
                            {
                                maxInstanceSignature = signature;
                                iMaxInstances = instNames.Length;
                                arrInstanceNames = instNames;
                            }

                        }
                    }
                }
            }

            if (maxInstanceSignature != null)
            {
                sb.AppendFormat("\r\nFB {0} has {1} Instances:\r\n", maxInstanceSignature.OrgName, iMaxInstances);
                foreach (var name in arrInstanceNames)
                {
                    sb.AppendLine(name);
                }
            }

            _lmCompiledApplicationSetDetailsModelListener.ShowPOUCalledMost(sb.ToString());
        }

        /// <summary>
        /// Collects signatures whose compiled POU is flagged INSTANCE_ONLY_OUT. Signatures with no
        /// compiled POU are skipped. The heading is written only if at least one is found;
        /// otherwise an empty string is passed to ShowDownloadedPOUs.
        /// </summary>
        private void DetermineDownloadedPOUs(ILMCompiledApplicationSet lmCompiledApplicationSet)
        {
            StringBuilder sb = new StringBuilder();
            LList<ISignature> signaturesInstanceOnlyOut = new LList<ISignature>();

            foreach (ISignature signature in lmCompiledApplicationSet.AllSignaturesFlat)
            {
                ICompiledPOU compiledPOU = lmCompiledApplicationSet.GetCompiledPOUById(signature.Id);
                if (compiledPOU != null && compiledPOU.GetFlag(CompiledPOUFlags.INSTANCE_ONLY_OUT))
                    signaturesInstanceOnlyOut.Add(signature);
            }

            if (signaturesInstanceOnlyOut.Count > 0)
            {
                sb.AppendLine("the following POUs were downloaded:");
                foreach (ISignature signature in signaturesInstanceOnlyOut)
                {
                    string stName = string.Empty;
                    if (signature.ParentSignatureId != -1)
                    {
                        ISignature parentSignature = lmCompiledApplicationSet.GetSignatureById(signature.ParentSignatureId);
                        if (parentSignature != null)
                            stName = parentSignature.OrgName + ".";
                    }
                    stName += signature.OrgName;
                    if (!string.IsNullOrEmpty(signature.LibraryPath))
                        stName += "@" + signature.LibraryPath;

                    sb.AppendLine(stName);
                }

            }
            _lmCompiledApplicationSetDetailsModelListener.ShowDownloadedPOUs(sb.ToString());

        }

        /// <summary>
        /// Collects signatures carrying the ONLINE_CHANGED flag and lists them in the shared
        /// Parent.Name@LibraryPath format. When none are flagged, an empty string goes to
        /// ShowSignOnlineChange.
        /// </summary>
        private void DetermineSignaturesOnlineChange(ILMCompiledApplicationSet lmCompiledApplicationSet)
        {
            StringBuilder sb = new StringBuilder();
            LList<ISignature> signaturesOnlineChange = new LList<ISignature>();

            foreach (ISignature signature in lmCompiledApplicationSet.AllSignaturesFlat)
            {
                if (signature.GetFlag(SignatureFlag.ONLINE_CHANGED))
                    signaturesOnlineChange.Add(signature);
            }

            if (signaturesOnlineChange.Count > 0)
            {
                sb.AppendLine("the following signatures have the flag OnlineChanged:");

                foreach (ISignature signature in signaturesOnlineChange)
                {
                    string stName = string.Empty;
                    if (signature.ParentSignatureId != -1)
                    {
                        ISignature parentSignature = lmCompiledApplicationSet.GetSignatureById(signature.ParentSignatureId);
                        if (parentSignature != null)
                            stName = parentSignature.OrgName + ".";
                    }
                    stName += signature.OrgName;
                    if (!string.IsNullOrEmpty(signature.LibraryPath))
                        stName += "@" + signature.LibraryPath;

                    sb.AppendLine(stName);
                }

            }
            _lmCompiledApplicationSetDetailsModelListener.ShowSignOnlineChange(sb.ToString());

        }

        /// <summary>
        /// Uses the same FB filter as DeterminePOUCalledMost: no library path, the set is a query,
        /// and no instance path contains "__". It stores each qualifying FB's name with its paths,
        /// then reports the FBs with more than one path.
        /// </summary>
        private void DetermineFbMultipleInstance(ILMCompiledApplicationSet lmCompiledApplicationSet)
        {

            StringBuilder sb = new StringBuilder();
            LList<System.Tuple<string, string[]>> multipleInstances = new LList<System.Tuple<string, string[]>>();
            int iMaxInstances = -1;

            // prepare multipleFbInstance test
            foreach (ISignature signature in lmCompiledApplicationSet.AllSignaturesFlat)
            {
                if (signature.POUType == Operator.FB && String.IsNullOrEmpty(signature.LibraryPath))
                {
                    ILMCompiledApplicationQuery lmcaq = lmCompiledApplicationSet as ILMCompiledApplicationQuery;

                    if (lmcaq != null)
                    {
                        IVariable[] vars;
                        ISignature[] sigs;
                        string[] instNames = lmcaq.InstancePaths(signature, out vars, out sigs, true, false, true);

                        bool bPathContainsUnderscore = false;
                        foreach (string stInstancePath in instNames)
                        {
                            if (stInstancePath.Contains("__"))
                            {
                                bPathContainsUnderscore = true;
                                break;
                            }
                        }

                        if (!bPathContainsUnderscore)
                        {
                            if (iMaxInstances < instNames.Length)
                                iMaxInstances = instNames.Length;

                            if (String.IsNullOrEmpty(signature.LibraryPath))
                                multipleInstances.Add(new System.Tuple<string, string[]>(signature.OrgName, instNames));
                        }

                    }
                }
            }

            // The German heading is written even when no FB qualifies, so the listener never
            // receives an empty string from this method.
            sb.AppendLine("Funktionsblöcke mit mehr als einer Instanz:");

            foreach (System.Tuple<string, string[]> prog in multipleInstances)
            {
                // FBs with zero or one instance path are left out. Only the FB name and the path
                // count are printed, not the paths themselves.
                if (prog.Item2.Length > 1)
                    sb.AppendLine(string.Format("FB {0} hat {1} Instanzen:", prog.Item1, prog.Item2.Length));
            }

            _lmCompiledApplicationSetDetailsModelListener.ShowFbMulitpleInstance(sb.ToString());
        }

        #region ILMCompiledApplicationSetDetailsViewListener Members

        /// <summary>
        /// Write-only; the value is read back only by Represents.
        /// </summary>
        public ELMPouSetsType KindOf
        {
            set
            {
                _eLMPouSetsType = value;
            }
        }

        /// <summary>
        /// lmPouSet must not be null, because its ApplicationGuid is read unconditionally. The guid
        /// is stored before the type check, so Represents can match even when the set is not a
        /// compiled application set and nothing is shown. ProcessMemorySegments depends on the guid
        /// being stored first.
        /// </summary>
        public void ShowDetails(ILMPouSet lmPouSet)
        {
            ILMCompiledApplicationSet lmCompiledApplicationSet = lmPouSet as ILMCompiledApplicationSet;
            _gdApplication = lmPouSet.ApplicationGuid;
            if (lmCompiledApplicationSet != null)
            {
                DetermineStatistics(lmCompiledApplicationSet);
                DetermineMisc(lmCompiledApplicationSet);
                DetermineTaskReferences(lmCompiledApplicationSet);
                DetermineDownloadedPOUs(lmCompiledApplicationSet);
                DetermineFbMultipleInstance(lmCompiledApplicationSet);
                DetermineSignaturesOnlineChange(lmCompiledApplicationSet);
                DeterminePOUCalledMost(lmCompiledApplicationSet);

                // A new context is built on every call, so gap lists from an earlier application
                // never carry over.
                MemorySettingsContext memorySettingsContext = new MemorySettingsContext();
                ProcessMemorySegments(memorySettingsContext);
                _lmCompiledApplicationSetDetailsModelListener.SetTableModel(memorySettingsContext);
            }
        }

        /// <summary>
        /// True only when both the guid and the pou set kind match; before any ShowDetails or
        /// KindOf call they are Guid.Empty and the enum's default value.
        /// </summary>
        public bool Represents(System.Guid gdApplication, ELMPouSetsType eWhichPouSet)
        {
            return gdApplication == _gdApplication && _eLMPouSetsType == eWhichPouSet;
        }
        #endregion
    }

    #region GapsNode
    /// <summary>
    /// Represents a node of the <see cref="MemSettingsGapsTableModel"/> model.
    /// </summary>
    class GapsNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode
    {
        #region [internal] [fields] Column indices ---------------------------------------
        /// <summary>
        /// GetValue uses these indices, and they follow the order in which
        /// MemSettingsGapsTableModel adds its columns: offset first, then size.
        /// </summary>
        internal const int COLIDX_OFFSET = 0;
        internal const int COLIDX_SIZE = 1;
        #endregion -----------------------------------------------------------------------

        private int _iOffset;
        private int _iSize;

        /// <summary>
        /// Stores a gap's offset and size as reported by IMemManGap in ProcessMemorySegments.
        /// </summary>
        internal GapsNode(int iOffset, int iSize)
        {
            _iOffset = iOffset;
            _iSize = iSize;
        }

        #region ITreeTableNode Members

        /// <summary>
        /// Any column index other than the two defined ones returns the string "??" instead of
        /// throwing.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_OFFSET:
                    return _iOffset;
                case COLIDX_SIZE:
                    return _iSize;
                default:
                    return "??";
            }
        }

        /// <summary>
        /// Together with HasChildren, Parent and GetChild, makes each gap a parentless leaf row in
        /// a flat table.
        /// </summary>
        public int ChildCount
        {
            get
            {
                return -1;
            }
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// No column is editable, which matches SetValue discarding whatever it is given.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        #endregion
    }
    #endregion

    #region SegmentNode
    /// <summary>
    /// Represents a node of the <see cref="MemSettingsSegmentsTableModel"/> model.
    /// </summary>
    sealed class SegmentNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode
    {
        #region [internal] [fields] Column indices ---------------------------------------
        /// <summary>
        /// One index per constructor value, in constructor order, from the segment number through
        /// the gap count.
        /// </summary>
        internal const int COLIDX_SEGMENTINDEX = 0;
        internal const int COLIDX_AREA = 1;
        internal const int COLIDX_ADDRESS = 2;
        internal const int COLIDX_SIZE = 3;
        internal const int COLIDX_TYPE = 4;
        internal const int COLIDX_ALLOCATED_SPACE = 5;
        internal const int COLIDX_HIGHEST_USED_ADDRESS = 6;
        internal const int COLIDX_NUMBER_OF_GAPS = 7;
        #endregion -----------------------------------------------------------------------
        private int _iSegment;
        private ushort _usArea;
        private int _iAddress;
        private int _iSize;
        private string _stType;
        private int _iAllocatedSpace;
        private int _iHighestUsedAddress;
        private int _iNumberOfGaps;

        /// <summary>
        /// Receives values already computed by ProcessMemorySegments: the running segment index,
        /// the type string chosen from the flags, the allocated size (0 unless F_ALLOCATED) and the
        /// size minus the sum of gap sizes.
        /// </summary>
        internal SegmentNode(int iSegment, ushort usArea, int iAddress, int iSize, string stType,
            int iAllocatedSpace, int iHighestUsedAddress, int iNumberOfGaps)
        {
            _iSegment = iSegment;
            _usArea = usArea;
            _iAddress = iAddress;
            _iSize = iSize;
            _stType = stType;
            _iAllocatedSpace = iAllocatedSpace;
            _iHighestUsedAddress = iHighestUsedAddress;
            _iNumberOfGaps = iNumberOfGaps;
        }

        #region ITreeTableNode Members

        /// <summary>
        /// An index outside 0 to 7 returns "???" rather than throwing.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_SEGMENTINDEX:
                    return _iSegment;
                case COLIDX_AREA:
                    return _usArea;
                case COLIDX_ADDRESS:
                    return _iAddress;
                case COLIDX_SIZE:
                    return _iSize;
                case COLIDX_TYPE:
                    return _stType;
                case COLIDX_ALLOCATED_SPACE:
                    return _iAllocatedSpace;
                case COLIDX_HIGHEST_USED_ADDRESS:
                    return _iHighestUsedAddress;
                case COLIDX_NUMBER_OF_GAPS:
                    return _iNumberOfGaps;
                default:
                    return "???";
            }
        }

        /// <summary>
        /// Like GapsNode, each segment is a leaf with no parent or children, so the segments table
        /// is a flat list.
        /// </summary>
        public int ChildCount
        {
            get
            {
                return -1;
            }
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Rows are read-only, and SetValue below ignores any value it is given.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Carries the result of ProcessMemorySegments to the listener's SetTableModel: the segment
    /// table, the segment count, two memory settings values, and one gap list per segment.
    /// </summary>
    public class MemorySettingsContext
    {
        private MemSettingsSegmentsTableModel _segmentsTableModel;
        private int _iDataSegmentSize;
        private bool _bRetainInOwnSegment;
        private int _iSegmentsCount;
        /// <summary>
        /// One list per segment, in the same order as the rows of the segment table.
        /// </summary>
        private List<List<GapsNode>> _gapNodes;

        public MemorySettingsContext()
        {
            _gapNodes = new List<List<GapsNode>>();
        }

        /// <summary>
        /// Lists must be added in segment order, because GetGapsNodes finds them by position.
        /// </summary>
        internal void AddGapNodes(List<GapsNode> nodes)
        {
            _gapNodes.Add(nodes);
        }


        /// <summary>
        /// An index outside the stored range returns null rather than throwing, including on a
        /// context where no segments were processed.
        /// </summary>
        internal List<GapsNode> GetGapsNodes(int index)
        {
            if (index >= 0 && index < _gapNodes.Count)
                return _gapNodes[index];

            return null;
        }

        /// <summary>
        /// Set by ProcessMemorySegments to the number of segments seen; it stays 0 when the memory
        /// settings could not be read.
        /// </summary>
        internal int SegmentsCount
        {
            get { return _iSegmentsCount; }
            set { _iSegmentsCount = value; }
        }

        internal MemSettingsSegmentsTableModel SegmentsTableModel
        {
            get { return _segmentsTableModel; }
            set { _segmentsTableModel = value; }
        }

        internal int DataSegmentSize
        {
            get { return _iDataSegmentSize; }
            set { _iDataSegmentSize = value; }
        }

        internal bool RetainInOwnSegment
        {
            get { return _bRetainInOwnSegment; }
            set { _bRetainInOwnSegment = value; }
        }
    }


    #region MemSettingsGapsTableModel
    /// <summary>
    /// Table model for a segment's gaps, with an offset column and a size column in the order of
    /// the GapsNode column constants.
    /// </summary>
    public class MemSettingsGapsTableModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        internal MemSettingsGapsTableModel()
        {
            base.UnderlyingModel.AddColumn(Strings.ColumnOffset, System.Windows.Forms.HorizontalAlignment.Left, PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer.NormalString, PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.Size, System.Windows.Forms.HorizontalAlignment.Left, PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer.NormalString, PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Each node is added as a root node, so gaps appear as a flat list in insertion order.
        /// </summary>
        internal void AddNode(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
        {
            base.UnderlyingModel.AddRootNode(node);
        }
    }
    #endregion

}
