/*
 * Walks an SFC chart as a visitor and records, for every step, transition and jump, the elements
 * directly before and after it. It then turns these links into Structured Text declarations of
 * step, transition and jump objects with PRE and POST reference arrays. The chart's Accept calls
 * drive the Visit methods, and each single element goes through HandleSingleElement, which links
 * it to the list on top of _elementListStack and then becomes that top itself. DoPostProcessing
 * must run after the walk, because Result and GetDeclarationSnippetExtension throw until it has
 * wrapped the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.SFCObject.MetaSteps;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// Utility class that loops through all elements of a chart and gathers information about the preceding and following elements
    /// </summary>
    class MetaStepsCollector: ISFCElementVisitor
    {
        #region Private member variables

        readonly string _stNamespace;
        readonly IObject _ownerObj;
        /// <summary>
        /// Holds one entry per step, transition and jump seen, keyed by the element. The same
        /// dictionary instance later becomes Result.DictResultData, so the declaration writers read
        /// it through Result.
        /// </summary>
        readonly Dictionary<ISFCElement, ISFCElementMetaData> _dictSFCElementResultData = new Dictionary<ISFCElement, ISFCElementMetaData>();
        /// <summary>
        /// The top list holds the predecessors of the next element to be visited. A single element
        /// replaces it with a list of just itself, and a branch replaces it with the ends of its
        /// segments.
        /// </summary>
        readonly Stack<List<ISFCElement>> _elementListStack = new Stack<List<ISFCElement>>();
        /// <summary>
        /// Set by HandleSingleElement; VisitBranch reads it after each segment to learn which
        /// element that segment ended with.
        /// </summary>
        ISFCElement _lastVisitedElement;
        /// <summary>
        /// Init step found while writing the declarations; it becomes the initial value of
        /// _MetaStep, which is written after all elements.
        /// </summary>
        ISFCStep _initImplStep;
        private SFCStepMetaDataResult _result;
        private bool _isValidResult = true;
        private readonly StringBuilder _errorsAndWarnings = new StringBuilder();
        /// <summary>
        /// Transition names seen so far, compared case-sensitively by the default string comparer.
        /// </summary>
        private readonly HashSet<string> _transitionNames = new HashSet<string>();

        /// <summary>
        /// Parts of the generated names: element objects are __implObj_&lt;name&gt;, their arrays
        /// add _PRE or _POST, and the initial step reference is _MetaStep.
        /// </summary>
        protected const string METASTEPS_VAR_PREFIX = "__";
        protected const string METASTEP_VARNAME = "_MetaStep";
        protected const string IMPL_DECL_PREFIX_NAME = "implObj";
        protected const string JUMP_NAME_PREFIX = "Jump_to_";
        protected const string VARIABLESUFFIX_POST = "POST";
        protected const string VARIABLESUFFIX_PRE = "PRE";

        #endregion

        public MetaStepsCollector(string stNamespace, IObject ownerObj)
        {
            _stNamespace = stNamespace;
            _ownerObj = ownerObj;
        }

        #region public methods



        /// <summary>
        /// Throws until DoPostProcessing has built the result, so callers must finish the chart
        /// walk first.
        /// </summary>
        internal ISFCStepMetaDataResult Result
        {
            get
            {
                if (_result == null)
                {
                    throw new InvalidOperationException("Result has to be finalized before usage");
                }
                return _result;
            }
        }
        
        /// <summary>
        /// Writes the namespace, the owner object's name and the ToString text of each entry to the
        /// debug output, with dashed lines between them.
        /// </summary>
        public void PrintStructure(Dictionary<ISFCElement, SFCElementMetaData> dictPostproc)
        {
            Debug.WriteLine("Printout of the collected datastructure:");
            Debug.WriteLine("NameSpace: " + _stNamespace);
            Debug.WriteLine("Object: " + _ownerObj.MetaObject.Name);
            Debug.WriteLine("----------------------------------------");
            foreach (KeyValuePair<ISFCElement, SFCElementMetaData> item in dictPostproc)
            {
                Debug.WriteLine(item.Value.ToString());
                Debug.WriteLine("----------------------------------------");
            }
        }

        /// <summary>
        /// Builds the declaration text in a fixed order: all element objects, then all PRE arrays,
        /// then all POST arrays, and finally _MetaStep set to the init step's object. When the
        /// result is invalid, only the collected warning text is returned and no declarations are
        /// written.
        /// </summary>
        public string GetDeclarationSnippetExtension()
        {
            var sb = new StringBuilder();
            
            if (!Result.IsValid)
            {
                return Result.ErrorsAndWarnings.ToString();
            }
            
            //remove language model for the case that the metasteps are updated, so that the meta steps type represents the updated declarations
            if (SFCMetaStepsType != null)
            {
                ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).RemoveLanguageModelOfObject(_ownerObj.MetaObject.ProjectHandle, SFCMetaStepsType.POUGuid);
                SFCMetaStepsType = null;
            }

            var sbPreDecl = new StringBuilder();
            var sbPostDecl = new StringBuilder();
            foreach (var item in Result.DictResultData)
            {
                sb.AppendLine(WriteSingleMetaDeclaration(item.Value, ref sbPreDecl, ref sbPostDecl));
            }
            
            sb.AppendLine(sbPreDecl.ToString());
            sb.AppendLine(sbPostDecl.ToString());

            WriteMetaStepDeclatationAttributes(sb);
            // Example: an init step named Init gives "_MetaStep : ISFCStep := __implObj_Init;".
            sb.AppendLine("\t " + METASTEP_VARNAME + " : ISFCStep := " + GetImplName(_initImplStep) + ";");

            return sb.ToString();
        }
        
        private void WriteMetaStepDeclatationAttributes(StringBuilder sb)
        {
            sb.AppendLine("\t{attribute 'hide'}");
            //object information for meta steps to read variable location for later ST language extension
            sb.Append("\t{attribute 'sfc-variable'}\r\n");
            sb.AppendLine("\t{attribute 'ignore-duplicate'}");
        }

        /// <summary>
        /// Returns the object declaration of one element and appends its PRE and POST arrays to the
        /// shared builders. Example: step S2 after T1 gives "__implObj_S2_PRE : ARRAY [0..0] OF
        /// ISFCElement := [__implObj_T1];", where the upper bound is the count minus one.
        /// </summary>
        private string WriteSingleMetaDeclaration(ISFCElementMetaData data, ref StringBuilder preBuilder, ref StringBuilder postBuilder)
        {
            var sb = new StringBuilder();

            WriteMetaStepDeclatationAttributes(sb);
            // ReSharper disable once JoinDeclarationAndInitializer
            string varBaseName = "";
            string implName;
            
            // The static type of the cast chooses the overload, and a failed cast passes null,
            // which that overload rejects. Only steps, transitions and jumps enter the dictionary,
            // so one of the three branches sets varBaseName.
            if (TryWriteSingleMetaDeclarationOfType(sb, data, data.OwnElement as ISFCStep, out implName))
            {
                varBaseName = implName;
            }
            else if (TryWriteSingleMetaDeclarationOfType(sb, data, data.OwnElement as ISFCTransition, out implName))
            {
                varBaseName = implName;
            }
            else if (TryWriteSingleMetaDeclarationOfType(sb, data, data.OwnElement as ISFCJump, out implName))
            {
                varBaseName = implName;
            }

            //write variable declaration of PRE array
            int prevCount = data.PreviousElements.Count;
            // With no predecessors no array is written, which avoids a bound of 0..-1 and matches
            // the object declaration, which then has no paPreElements part.
            if (prevCount > 0)
            {
                string stElemsForDecl = string.Join(", ", data.PreviousElements.Select(n => GetImplName(n)));
                WriteMetaStepDeclatationAttributes(preBuilder);
                preBuilder.AppendLine("\t" + varBaseName + "_" + VARIABLESUFFIX_PRE + " : ARRAY [0.." + (prevCount - 1) + "] OF ISFCElement := [" + stElemsForDecl + "];");
            }

            //write variable declaration of POST array
            int postCount = data.FollowingElements.Count;
            if (postCount > 0)
            {
                string stElemsForDecl = string.Join(", ", data.FollowingElements.Select(n => GetImplName(n)));
                WriteMetaStepDeclatationAttributes(postBuilder);
                postBuilder.AppendLine("\t" + varBaseName + "_" + VARIABLESUFFIX_POST + " : ARRAY [0.." + (postCount - 1) + "] OF ISFCElement := [" + stElemsForDecl + "];");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Declares an SFCStep whose pst points at the step variable of the same name. The PRE and
        /// POST pointers and counts appear only for non-empty lists, and they use the same
        /// implName_PRE and implName_POST names as the arrays.
        /// </summary>
        private bool TryWriteSingleMetaDeclarationOfType(StringBuilder sb, ISFCElementMetaData data, ISFCStep step, out string implName)
        {
            implName = "";
            if (step == null)
            {
                return false;
            }

            int cntPrev = data.PreviousElements.Count;
            int cntPost = data.FollowingElements.Count;
            string wsName = step.Name.Value.Value;
            string stPreRef = null;
            string stPostRef = null;
            implName = GetImplName(step);
            if (cntPrev > 0)
            {
                stPreRef = ", paPreElements := ADR(" + implName + "_PRE), uiPreElements := " + cntPrev;
            }
            if (cntPost > 0)
            {
                stPostRef = ", paPostElements := ADR(" + implName + "_POST), uiPostElements := " + cntPost;
            }
            sb.AppendLine("\t" + implName + ": SFCStep := (wsName := \"" + wsName + "\", pst := ADR(" + wsName + ") " + stPreRef + " " + stPostRef + ");");

            // If several steps are init steps, the last one written in dictionary order wins.
            if (step.InitStep)
            {
                _initImplStep = step;
            }
            return true;
        }

        /// <summary>
        /// Works like the step overload, except that pbValue points at the transition's
        /// VariableName instead of a step variable.
        /// </summary>
        private bool TryWriteSingleMetaDeclarationOfType(StringBuilder sb, ISFCElementMetaData data, ISFCTransition trans, out string implName)
        {
            implName = "";
            if (trans == null)
            {
                return false;
            }

            int cntPrev = data.PreviousElements.Count;
            int cntPost = data.FollowingElements.Count;

            string stPreRef = null;
            string stPostRef = null;
            implName = GetImplName(trans);

            if (cntPrev > 0)
            {
                stPreRef = ",paPreElements := ADR(" + implName + "_PRE),uiPreElements := " + cntPrev;
            }
            if (cntPost > 0)
            {
                stPostRef = ",paPostElements := ADR(" + implName + "_POST),uiPostElements := " + cntPost;
            }
            sb.AppendLine("\t" + implName + ": SFCTransition := (wsName := \"" + trans.Name.Value.Value + "\", pbValue := ADR(" + trans.VariableName + ") " + stPreRef + " " + stPostRef + ");");

            return true;
        }

        /// <summary>
        /// A jump ends its segment, so following elements are rejected with an exception. itfStep
        /// is built as the prefix plus the jump's name, which equals the target step's own object
        /// name. Example: T1 followed by a jump to S1 gives wsName "T1_Jump_to_S1" and itfStep
        /// __implObj_S1.
        /// </summary>
        private bool TryWriteSingleMetaDeclarationOfType(StringBuilder sb, ISFCElementMetaData data, ISFCJump jump, out string implName)
        {
            implName = "";
            if (jump == null)
            {
                return false;
            }

            int cntPrev = data.PreviousElements.Count;
            int cntPost = data.FollowingElements.Count;

            string stPreRef = null;
            implName = GetImplName(jump);

            if (cntPrev > 0)
            {
                stPreRef = ",paPreElements := ADR(" + implName + "_PRE),uiPreElements := " + cntPrev;
            }
            if (cntPost > 0)
            {
                throw new InvalidOperationException("Jump may not have a following item");
            }

            // data2 is the same entry as data, because Result wraps the collector's own
            // dictionary.
            var data2 = Result.DictResultData[jump];
            string wsName = string.Join("_", data2.PreviousElements.Select(n => n.Name.Value.Value)) + "_Jump_to_" + jump.Name.Value.Value;
            string implName2 = METASTEPS_VAR_PREFIX + IMPL_DECL_PREFIX_NAME + "_" + jump.Name.Value.Value;
            sb.AppendLine("\t" + implName + ": SFCJump := (wsName := \"" + wsName + "\", itfStep := " + implName2 + stPreRef + ");");

            return true;
        }

        /// <summary>
        /// Step S1 gives __implObj_S1, and a jump to S1 reached from T1 gives __implObj_T1_Jump_to_S1.
        /// </summary>
        private string GetImplName(ISFCElement elem)
        {
            var jumpElem = elem as ISFCJump;
            if (jumpElem != null)
            {
                //Jump requires custom name: since step already exists for this Jump
                string jumpName = JUMP_NAME_PREFIX + elem.Name.Value.Value;
                ISFCElementMetaData jumpData;
                // Predecessor names are added only once the jump is in the dictionary and has
                // predecessors; otherwise the name is just the prefix plus Jump_to_<target>.
                if (_dictSFCElementResultData.TryGetValue(jumpElem, out jumpData) && jumpData.PreviousElements.Count > 0)
                {
                    jumpName = string.Join("_", jumpData.PreviousElements.Select(n => n.Name.Value.Value)) + "_" + jumpName;
                }
                return METASTEPS_VAR_PREFIX + IMPL_DECL_PREFIX_NAME + "_" + jumpName;
            }
            return METASTEPS_VAR_PREFIX + IMPL_DECL_PREFIX_NAME + "_" + elem.Name.Value.Value;
        }

        /// <summary>
        /// GetDeclarationSnippetExtension removes this type's language model and clears the
        /// property at the start of each regeneration.
        /// </summary>
        [DefaultSerialization("SFCMetaStepsType")]
        [StorageVersion("4.3.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected MetaStepsType SFCMetaStepsType { get; set; }
        /// <summary>
        /// Every segment starts from the same predecessors: the list popped here is pushed again
        /// before each segment. Afterwards the ends of all segments not ending in a jump replace
        /// it. Example: segments ending in T1 and T2, then S3, give S3 the PreviousElements [T1, T2].
        /// </summary>
        public void VisitBranch(ISFCBranch sfcbranch)
        {
            
            List<ISFCElement> currListTop = null;
            if (_elementListStack.Any())
            {
                currListTop = _elementListStack.Pop();
            }

            List<ISFCElement> lastVisitedBranchElems = new List<ISFCElement>();
            for (int i = 0; i < sfcbranch.SegmentCount; i++)
            {
                if (currListTop != null)
                {
                    _elementListStack.Push(currListTop);
                }
                sfcbranch.GetSegment(i).Accept(this);
                // A segment ending in a jump adds nothing to the predecessors of the element after
                // the branch.
                if (!(_lastVisitedElement is ISFCJump))
                {
                    lastVisitedBranchElems.Add(_lastVisitedElement);
                }
            }

            //remove once propagated elements from branch
            if (_elementListStack.Any())
            {
                // Removes the entry left by the last segment before the collected ends are pushed.
                _elementListStack.Pop();
            }
            
            _elementListStack.Push(lastVisitedBranchElems);
        }

        /// <summary>
        /// The name check runs first, and even a duplicate transition is still entered into the
        /// graph.
        /// </summary>
        public void VisitTransition(ISFCTransition sfctrans)
        {
            CheckUniqueTransitionNameConstraint(sfctrans);
            HandleSingleElement(sfctrans);
        }

        public void VisitSegment(ISFCSegment sfcsegment)
        {
            for (int i = 0; i < sfcsegment.ElementCount; i++)
            {
                sfcsegment.GetElement(i).Accept(this);
            }
        }

        public void VisitStep(ISFCStep sfcstep)
        {
            HandleSingleElement(sfcstep);
        }

        /// <summary>
        /// Action associations are neither recorded nor pushed, so they leave the link between the
        /// surrounding elements intact.
        /// </summary>
        public void VisitActionAssociation(ISFCActionAssociation sfcaa)
        {
            //no Action elements in result
        }

        public void VisitJump(ISFCJump sfcjump)
        {
            HandleSingleElement(sfcjump);
        }

        /// <summary>
        /// A macro's inner segment is walked in place, so its elements link directly to the
        /// elements around the macro.
        /// </summary>
        public void VisitMacro(ISFCMacro sfcmacro)
        {
            VisitSegment(sfcmacro.GetSegment());
        }

        /// <summary>
        /// Links a single element to the current predecessor list and makes it the only predecessor
        /// of the next element. Example: with top [T1], visiting S2 gives S2 the PreviousElements
        /// [T1], adds S2 to T1's FollowingElements and leaves the top as [S2].
        /// </summary>
        private void HandleSingleElement(ISFCElement singleElement)
        {
            _lastVisitedElement = singleElement;
            ISFCElementMetaData singleElemMetaDataItem;
            // A second visit of the same element adds no links, but it still becomes the top of
            // the stack.
            if (!_dictSFCElementResultData.TryGetValue(singleElement, out singleElemMetaDataItem))
            {
                SFCElementMetaData resultData = new SFCElementMetaData
                {
                    OwnElement = singleElement,
                    FollowingElements = new List<ISFCElement>(),
                    PreviousElements = new List<ISFCElement>()
                };
                // With an empty stack the element gets no predecessors.
                List<ISFCElement> nextLevelList = _elementListStack.Any() ? _elementListStack.Peek() : null;
                if (nextLevelList != null)
                {
                    //find the previous item (if a compound node is the previous item the first item of the last segment is the actual previous item)
                    resultData.PreviousElements.AddRange(nextLevelList);
                   
                    foreach (ISFCElement prevElemRef in nextLevelList)
                    {
                        //step 2.0:
                        //update next succeeding items if current element was indeed a succeding element for a node on the list stack
                        ISFCElementMetaData nItemMetaData;
                        if (_dictSFCElementResultData.TryGetValue(prevElemRef, out nItemMetaData))
                        {
                            nItemMetaData.FollowingElements.Add(singleElement);
                            _dictSFCElementResultData[prevElemRef] = nItemMetaData;
                        }
                    }
                }

                _dictSFCElementResultData[singleElement] = resultData;
            }

            if (_elementListStack.Any())
            {
                _elementListStack.Pop();
            }
            List<ISFCElement> currentElemList = new List<ISFCElement> { singleElement };
            _elementListStack.Push(currentElemList);
        }

        private void CheckUniqueTransitionNameConstraint(ISFCTransition trans)
        {
            var stTransName = trans.Name.Value.Value;
            if (_transitionNames.Contains(stTransName))
            {
                _errorsAndWarnings.AppendLine(Common.GetWarningPragma(Strings.Warning_MetaStepsReqiresUniqueTransitionNames));
                _isValidResult = false;
            }
            else
            {
                _transitionNames.Add(stTransName);
            }
        }

        #endregion

        /// <summary>
        /// Wraps the collector's dictionary itself, not a copy, and copies the collected warnings.
        /// IsValid set in the initializer overrides the true set by the constructor.
        /// </summary>
        internal void DoPostProcessing()
        {
            _result = new SFCStepMetaDataResult(_dictSFCElementResultData)
            {
                DictResultData = _dictSFCElementResultData,
                IsValid = _isValidResult
            };
            _result.ErrorsAndWarnings.Append(_errorsAndWarnings.ToString());
                        
        }
    }
}
