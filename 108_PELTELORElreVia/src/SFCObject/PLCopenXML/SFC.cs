/*
 * Converts an SFC body between PLCopen XML and the in-memory SFC model, in both directions. On
 * import, the XmlElement constructor turns each child element into a graphical object keyed by its
 * local id. BuildSegment (or Build, which wraps it) then lets each object create its model part
 * through a factory. That step yields items and "touched containers", which BuildBranches and
 * MergeContainers stitch together by matching head and tail ids into one segment. On export, the
 * other constructor walks a segment with the nested ExportVisitor, which takes fresh ids from
 * GetNextLocalId and links each new object's input to the object emitted before it. Dump then
 * writes the collected objects. _objects and _table are filled together, so the list keeps order
 * and the table gives lookup by id.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.SFCObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject.PLCopenXML
{
	/// <summary>
	/// Im- and exporter for SFC
	/// </summary>
	internal class SFC : ELREVIA.PLCopenXMLCommon.IGraphicalLanguage
	{
	    /// <summary>
	    /// Objects in the order they were read or created; Dump writes them in exactly this order.
	    /// </summary>
	    LList<ELREVIA.PLCopenXMLCommon.GraphicalObjectBase> _objects = new LList<ELREVIA.PLCopenXMLCommon.GraphicalObjectBase>();
	    /// <summary>
	    /// Same objects keyed by local id; import drops later duplicates so each id appears once,
	    /// and GetNextLocalId probes this table to find a free id.
	    /// </summary>
	    LDictionary<ulong, ELREVIA.PLCopenXMLCommon.GraphicalObjectBase> _table = new LDictionary<ulong, ELREVIA.PLCopenXMLCommon.GraphicalObjectBase>();

        /// <summary>
        /// Starts at 0 and only ever moves up; GetNextLocalId returns it without reserving it, so
        /// the id counts as taken only once an object with it is added.
        /// </summary>
        ulong _nNextLocalIdCandidate;
	    /// <summary>
	    /// Set only by the export constructor; the visitor reads its owner's project handle and
	    /// object guid for warnings and add-data providers, and hands it to nested SFCs built for
	    /// macros.
	    /// </summary>
	    ISFCImplementationObject _implObj;
	    /// <summary>
	    /// Created only by the import constructor; BuildSegment and BuildBranches use it to create
	    /// the segments they assemble.
	    /// </summary>
	    ISFCElementFactory _sfcElementFactory;
	    /// <summary>
	    /// Import reporter stored by the XML constructor; the dangling-element and unclosed-branch
	    /// warnings go through this field, not through the reporter argument of BuildSegment.
	    /// </summary>
	    IPLCopenXMLImportReporter _reporter;

        /// <summary>
        /// Parses an SFC body element: every element child becomes one graphical object, while text
        /// and other non-element nodes are skipped.
        /// </summary>
        internal SFC(XmlElement element, IPLCopenXMLImportReporter reporter)
		{
			if (element == null)
            {
				throw new ArgumentNullException("element");
            }
			if (reporter == null)
            {
				throw new ArgumentNullException("reporter");
            }

	        _reporter = reporter;
	        _sfcElementFactory = new SFCElementFactory();

			// Children are taken in document order, which becomes the order of _objects and
			// therefore of a later Dump.
			foreach (XmlNode node in element.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
				    ELREVIA.PLCopenXMLCommon.GraphicalObjectBase gob = null;

					switch (node.Name)
					{
						case "comment":
							gob = new ELREVIA.PLCopenXMLCommon.Comment((XmlElement)node, reporter, false);
							break;
						case "error":
							gob = new ELREVIA.PLCopenXMLCommon.Error((XmlElement)node, reporter, false);
							break;
						case "connector":
							gob = new ELREVIA.PLCopenXMLCommon.Connector((XmlElement)node, reporter, false);
							break;
						case "continuation":
							gob = new ELREVIA.PLCopenXMLCommon.Continuation((XmlElement)node, reporter, false);
							break;
						case "actionBlock":
							gob = new ELREVIA.PLCopenXMLCommon.ActionBlock((XmlElement)node, reporter, false);
							break;
						case "vendorElement":
							gob = new ELREVIA.PLCopenXMLCommon.VendorElement((XmlElement)node, reporter, false);
							break;
						case "block":
							gob = new ELREVIA.PLCopenXMLCommon.Block((XmlElement)node, reporter, false);
							break;
						case "inVariable":
							gob = new ELREVIA.PLCopenXMLCommon.InVariable((XmlElement)node, reporter, false);
							break;
						case "outVariable":
							gob = new ELREVIA.PLCopenXMLCommon.OutVariable((XmlElement)node, reporter, false);
							break;
						case "inOutVariable":
							gob = new ELREVIA.PLCopenXMLCommon.InOutVariable((XmlElement)node, reporter, false);
							break;
						case "label":
							gob = new ELREVIA.PLCopenXMLCommon.Label((XmlElement)node, reporter, false);
							break;
						case "jump":
							gob = new ELREVIA.PLCopenXMLCommon.Jump((XmlElement)node, reporter, false);
							break;
						case "return":
							gob = new ELREVIA.PLCopenXMLCommon.Return((XmlElement)node, reporter, false);
							break;
						case "step":
							gob = new ELREVIA.PLCopenXMLCommon.Step((XmlElement)node, reporter, false);
							break;
						case "macroStep":
							// Macro steps use the MacroStep type from this namespace rather than
							// the shared one, unlike every other case.
							gob = new MacroStep((XmlElement)node, reporter, false);
							break;
						case "jumpStep":
							gob = new ELREVIA.PLCopenXMLCommon.JumpStep((XmlElement)node, reporter, false);
							break;
						case "transition":
							gob = new ELREVIA.PLCopenXMLCommon.Transition((XmlElement)node, reporter, false);
							break;
						// Selection and simultaneous forms share the Divergence and Convergence
						// types; the last argument is false for selection and true for
						// simultaneous.
						case "selectionDivergence":
							gob = new ELREVIA.PLCopenXMLCommon.Divergence((XmlElement)node, reporter, false, false);
							break;
						case "selectionConvergence":
							gob = new ELREVIA.PLCopenXMLCommon.Convergence((XmlElement)node, reporter, false, false);
							break;
						case "simultaneousDivergence":
							gob = new ELREVIA.PLCopenXMLCommon.Divergence((XmlElement)node, reporter, false, true);
							break;
						case "simultaneousConvergence":
							gob = new ELREVIA.PLCopenXMLCommon.Convergence((XmlElement)node, reporter, false, true);
							break;
						// An unknown element name is reported and produces no object, so parsing
						// continues with the next child.
						default:
							reporter.ReportError(String.Format(Strings.ImportError_UnknownFBDElement, node.Name));		
							break;
					}
					// When two elements share a local id, the first one wins and each later one is
					// only reported, so it is missing from both collections.
					if (gob != null)
					{						
                        if (!_table.ContainsKey(gob.LocalId))
						{
							_objects.Add(gob);
							_table[gob.LocalId] = gob;
						}
						else
						{
							reporter.ReportError(String.Format(Strings.ImportError_LocalIdNotUnique, gob.LocalId));
						}
					}
				}
			}
		}




        /// <summary>
        /// Builds the XML-side objects from a model segment: the visitor fills _objects and _table
        /// through AddObject, and Dump can write them afterwards.
        /// </summary>
        internal SFC(ISFCSegment sfcSegment, ISFCImplementationObject implObj, IPLCopenXMLExportReporter reporter)
        {
            if (sfcSegment == null)
            {
                throw new ArgumentNullException("sfcSegment");
            }
            if (implObj == null)
            {
                throw new ArgumentNullException("implObj");
            }
            if (reporter == null)
            {
                throw new ArgumentNullException("reporter");
            }

            _implObj = implObj;

            // A fresh visitor per SFC means its last-object link and item map start empty for this
            // segment.
            ExportVisitor visitor = new ExportVisitor(this, reporter);
            sfcSegment.Accept(visitor);
        }

        /// <summary>
        /// Writes one SFC element and each object's own XML inside it, in insertion order; an empty
        /// SFC yields an empty element.
        /// </summary>
        internal void Dump(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            writer.WriteStartElement("SFC");
            foreach (ELREVIA.PLCopenXMLCommon.GraphicalObjectBase gob in _objects)
            {
                gob.Dump(writer);
            }
            writer.WriteEndElement();
        }


        /// <summary>
        /// Scans pending from the front and returns the first object whose IsTerminal answers true
        /// for this SFC, removing its id from the caller's list; returns null and leaves the list
        /// untouched when none qualifies.
        /// </summary>
        ELREVIA.PLCopenXMLCommon.GraphicalObjectBase GetNextTerminal(IList<ulong> pending)
        {
            Debug.Assert(pending != null);

            for (int nContinuationIndex = 0; nContinuationIndex < pending.Count; nContinuationIndex++)
            {
                // Ids in pending are expected to come from _table, so the indexer lookup is not
                // guarded.
                ELREVIA.PLCopenXMLCommon.GraphicalObjectBase gob = _table[pending[nContinuationIndex]];
                if (gob.IsTerminal(this))
                {
                    pending.RemoveAt(nContinuationIndex);
                    return gob;
                }
            }

            return null;
        }

        /// <summary>
        /// Import assembly: turns all parsed objects into model items, joins branch paths, then
        /// merges linked containers until the count stops changing, and returns the first remaining
        /// container as a segment.
        /// </summary>
        internal ISFCSegment BuildSegment(IPLCopenXMLImportReporter reporter)
        {
            ISFCSegment result = null;

            if (reporter == null)
            {
                throw new ArgumentNullException("reporter");
            }

            LList<ulong> pending = new LList<ulong>();
            // Every parsed id starts as pending.
            pending.AddRange(_table.Keys);

            LDictionary<ulong, ISFCItem> results = new LDictionary<ulong, ISFCItem>();
            LList<ISFCTouchedContainer> containers = new LList<ISFCTouchedContainer>();

            // This method never removes ids itself; the loop ends only because
            // CreateImplementationPart, through the factory that receives the same pending list,
            // consumes them.
            while (pending.Count > 0)
            {
                ELREVIA.PLCopenXMLCommon.GraphicalObjectBase gob = _table[pending[0]];

                // The factory shares pending, results and containers with this method, so each
                // part it creates is visible to the later branch and merge steps.
                SFCImplementationPartFactory implementationPartFactory = new SFCImplementationPartFactory(this, _sfcElementFactory, pending, results, containers, gob.LocalId, reporter);
                gob.CreateImplementationPart(implementationPartFactory);
            }

            // Branch paths are resolved before merging, because BuildBranches pulls the containers
            // of each path out of the list.
            BuildBranches(containers);

            int numOfElementsBeforeMerging;
            int numOfElementsAfterMerging;

            // One merge pass may leave joins undone, since a container's key in the pass's map is
            // its old tail. For a chain A-B-C, one pass can fold B into A and a second pass C into
            // A (3 to 2 to 1). A third pass sees a single container, returns at once and ends the
            // loop. With the other enumeration order, one pass folds C into B and B into A.
            do
            {
                numOfElementsBeforeMerging = containers.Count;
                MergeContainers(containers, results);
                numOfElementsAfterMerging = containers.Count;
            }
            while (numOfElementsBeforeMerging != numOfElementsAfterMerging);

            // With several leftovers only the first is used and a warning is issued. A branch is
            // wrapped in a new segment. An unattached action block, or an empty list, leaves the
            // result null.
            if (containers.Count > 0)
            {
                if (containers.Count > 1)
                {
                    _reporter.ReportWarning(Strings.ImportWarning_SFC_DanglingElement);
                }
                ISFCTouchedContainer tcontainer = containers[0];
                if (tcontainer is SFCTouchedSegment)
                {
                    Debug.Assert(tcontainer.SFCItem != null);
                    result = tcontainer.SFCItem as ISFCSegment;
                }
                else if (tcontainer is SFCTouchedBranch)
                {
                    Debug.Assert(tcontainer.SFCItem is ISFCBranch);
                    result = _sfcElementFactory.CreateSegment();
                
                    result.AppendElement(tcontainer.SFCItem as ISFCSegmentElement);
                }
            }
            return result;
        }

        /// <summary>
        /// Appends the imported elements, in order, to the root of implObj; when BuildSegment
        /// yields null nothing is added.
        /// </summary>
        internal void Build(ISFCImplementationObject implObj, IPLCopenXMLImportReporter reporter)
        {
            if (implObj == null)
            {
                throw new ArgumentNullException("implObj");
            }
            if (reporter == null)
            {
                throw new ArgumentNullException("reporter");
            }

            ISFCSegment sfcSegment = BuildSegment(reporter);
            if (sfcSegment != null)
            {
                for (int unit = 0; unit < sfcSegment.ElementCount; unit++)
                {
                    ISFCSegmentElement element = sfcSegment.GetElement(unit);
                    implObj.Root.AppendElement(element);
                }
            }
        }
      
        /// <summary>
        /// For each branch container, collects the containers along each of its inner paths into a
        /// new segment appended to the branch, then removes those containers from the list. It does
        /// nothing when only one container exists.
        /// </summary>
        void BuildBranches(LList<ISFCTouchedContainer> containers)
        {
            if (containers.Count == 1)
            {
                return;
            }

            // Despite its name this map is keyed by each container's tail id; the walk below looks
            // up the container that ends at the current id, then moves on to that container's head
            // id.
            LDictionary<ulong, ISFCTouchedContainer> headToContainer = new LDictionary<ulong, ISFCTouchedContainer>();

            LList<SFCTouchedBranch> tBranches = new LList<SFCTouchedBranch>();
            LList<ISFCTouchedContainer> rmContainers = new LList<ISFCTouchedContainer>();

            // -- prepare touched containers
            foreach (ISFCTouchedContainer tcontainer in containers)
            {
                ulong tailNr;
                if (tcontainer is SFCTouchedSegment)
                {
                    SFCTouchedSegment tsegment = tcontainer as SFCTouchedSegment;
                    // Containers without a tail touch are not entered, so no path walk can reach
                    // them.
                    if (tsegment.Touch.Touches.TryGetValue(TouchDirection.Tail, out tailNr))
                    {
                        headToContainer.Add(tailNr, tsegment);
                    }
                }
                else if (tcontainer is SFCTouchedBranch)
                {
                    SFCTouchedBranch tbranch = tcontainer as SFCTouchedBranch;
                    tBranches.Add(tbranch);
                    if (tbranch.Touch.Touches.TryGetValue(TouchDirection.Tail, out tailNr))
                    {
                        headToContainer.Add(tailNr, tbranch);
                    }
                }
            }

            // -- process touched branches
            foreach (SFCTouchedBranch tbranch in tBranches)
            {
                ISFCBranch sfcb = tbranch.SFCItem as ISFCBranch;
                // The walk for every inner path stops when it reaches this id of the branch's
                // inner tail.
                ulong tailNr = tbranch.InnerTail.Touches[TouchDirection.Tail];
                foreach (HeadTouch head in tbranch.InnerHeads)
                {
                    LStack<ISFCTouchedContainer> touchedItemPath = new LStack<ISFCTouchedContainer>();
                    ulong headId = head.Touches[TouchDirection.Head];
                    // For a path whose head id already equals the inner tail id, no container is
                    // collected and an empty segment is appended to the branch.
                    while (headId != tailNr)
                    {
                        ISFCTouchedContainer tc = null;
                        if (headToContainer.TryGetValue(headId, out tc))
                        {
                            touchedItemPath.Push(tc);
                            headId = tc.Touch.Touches[TouchDirection.Head];
                        }
                        else
                        {
                            _reporter.ReportWarning(string.Format(Strings.ImportWarning_SFC_UnclosedBranch));
                            break;
                        }
                    }

                    ISFCSegment sfcs = _sfcElementFactory.CreateSegment();
                    // add items to sfc branch
                    foreach(ISFCTouchedContainer tc in touchedItemPath)
                    {
                        if (tc is SFCTouchedSegment)
                        {
                            ISFCSegment segment = tc.SFCItem as ISFCSegment;
                            Debug.Assert(segment != null);
                            for (int i = 0; i < segment.ElementCount; i++)
                            {
                                ISFCSegmentElement item = segment.GetElement(i);
                                sfcs.AppendElement(item);
                            }
                        }
                        else if (tc is SFCTouchedBranch)
                        {
                            ISFCSegmentElement item = tc.SFCItem as ISFCSegmentElement;
                            Debug.Assert(item != null);
                            sfcs.AppendElement(item);
                        }
                        // Collected containers are removed only after all branches are processed,
                        // since a container may be reached from more than one path.
                        rmContainers.Add(tc);
                    }

                    sfcb.AppendSegment(sfcs);
                }
            }

            // -- clean up
            foreach (ISFCTouchedContainer rTcon in rmContainers)
            {
                containers.Remove(rTcon);
            }
        }

        /// <summary>
        /// One merge pass. A segment container whose tail id equals another container's head id
        /// absorbs that container's elements, or the whole branch, and takes over its tail. Action
        /// blocks are then attached to their steps. Absorbed containers and attached blocks leave
        /// the list.
        /// </summary>
        void MergeContainers(LList<ISFCTouchedContainer> containers, LDictionary<ulong, ISFCItem> results)
        {
            // A single container cannot merge with anything, which also makes BuildSegment's loop
            // stop.
            if (containers.Count == 1)
            {
                return;
            }

            LDictionary<ulong, ISFCTouchedContainer> headToContainer = new LDictionary<ulong, ISFCTouchedContainer>();
            LDictionary<ulong, ISFCTouchedContainer> tailToContainer = new LDictionary<ulong, ISFCTouchedContainer>();
            
            // Action blocks are not keyed by head or tail; they are matched later through their
            // reference id.
            LList<SFCTouchedActionBlock> tActionBlocks = new LList<SFCTouchedActionBlock>();
            
            // -- prepare touched containers
            foreach (ISFCTouchedContainer tcontainer in containers)
            {
                if (tcontainer is SFCTouchedSegment)
                {
                    ulong headId;
                    ulong tailId;
                    SFCTouchedSegment tsegment = tcontainer as SFCTouchedSegment;
                    if (tsegment.Touch.Touches.TryGetValue(TouchDirection.Head, out headId))
                    {
                        headToContainer.Add(headId, tsegment);
                    }
                    if (tsegment.Touch.Touches.TryGetValue(TouchDirection.Tail, out tailId))
                    {
                        tailToContainer.Add(tailId, tsegment);
                    }                    
                }
                else if (tcontainer is SFCTouchedActionBlock)
                {
                    SFCTouchedActionBlock tActionBlock = tcontainer as SFCTouchedActionBlock;
                    tActionBlocks.Add(tActionBlock);
                }
                else if (tcontainer is SFCTouchedBranch)
                {
                    ulong headId;
                    ulong tailId;
                    SFCTouchedBranch tbranch = tcontainer as SFCTouchedBranch;
                    if (tbranch.Touch.Touches.TryGetValue(TouchDirection.Head, out headId))
                    {
                        headToContainer.Add(headId, tbranch);
                    }
                    if (tbranch.Touch.Touches.TryGetValue(TouchDirection.Tail, out tailId))
                    {
                        tailToContainer.Add(tailId, tbranch);
                    }                    
                }    
            }

            // -- process touched segments (exits meets entry)
            LList<ISFCTouchedContainer> rmContainers = new LList<ISFCTouchedContainer>();
            LList<ulong> rmContainerKeys = new LList<ulong>();

            foreach (KeyValuePair<ulong, ISFCTouchedContainer> pair in tailToContainer)
            {
                ISFCTouchedContainer tailContainer = pair.Value;

                ISFCTouchedContainer headContainer = null;
                // A container already absorbed in this pass is skipped as a tail, because its
                // elements now live in another segment.
                if (!rmContainers.Contains(pair.Value))
                {
                    if (headToContainer.TryGetValue(pair.Key, out headContainer))
                    {
                        // Only segments can absorb; a branch can be absorbed as a head, but a
                        // branch in tail position is left for the next pass or for BuildSegment.
                        if (tailContainer.SFCItem is ISFCSegment)
                        {
                            ISFCSegment tailSegment = tailContainer.SFCItem as ISFCSegment;

                            if (headContainer.SFCItem is ISFCSegment)
                            {
                                ISFCSegment headSegment = headContainer.SFCItem as ISFCSegment;

                                for (int i = 0; i < headSegment.ElementCount; i++)
                                {
                                    ISFCSegmentElement element = headSegment.GetElement(i);
                                    tailSegment.AppendElement(element);
                                }
                            }
                            else if (headContainer.SFCItem is ISFCBranch)
                            {
                                ISFCSegmentElement element = headContainer.SFCItem as ISFCSegmentElement;
                                tailSegment.AppendElement(element);
                            }
                            else
                            {
                                Debug.Fail("Unknown container");
                            }
                           
                            // The merged segment now ends where the absorbed container ended, so a
                            // later pass can keep extending the chain from the new tail.
                            tailContainer.Touch.Touches[TouchDirection.Tail] = headContainer.Touch.Touches[TouchDirection.Tail];


                            rmContainerKeys.Add(pair.Key);
                            rmContainers.Add(headContainer);
                        }
                    }
                }
            }

            // -- hand action blocks over to corresponding steps
            foreach (SFCTouchedActionBlock tActionBlock in tActionBlocks)
            {
                // The step is found in the id-to-item results collected during BuildSegment. When
                // the referenced item is not a step, the block stays in the list and is retried on
                // later passes.
                ulong refId = tActionBlock.RefId;
                ISFCStep sfcStep = results[refId] as ISFCStep;
                if (sfcStep != null)
                {
                    // Associations are appended in the block's order, and the block is removed
                    // once attached so later passes never attach it twice.
                    foreach (ISFCActionAssociation action in tActionBlock.Actions)
                    {
                        sfcStep.AppendActionAssociation(action);
                    }
                    rmContainers.Add(tActionBlock);
                }
            }

            // -- clean up
            foreach (ulong rmKey in rmContainerKeys)
            {
                // Removing keys from the local maps has no effect after this pass returns; the
                // container list below is what carries over.
                tailToContainer.Remove(rmKey);
                headToContainer.Remove(rmKey);
            }

            foreach (ISFCTouchedContainer rTcon in rmContainers)
            {
                containers.Remove(rTcon);
            }
        }

        /// <summary>
        /// Lookup by local id that yields null for an unknown id instead of throwing.
        /// </summary>
        public ELREVIA.PLCopenXMLCommon.GraphicalObjectBase this[ulong nLocalId]
		{
			get
			{
                ELREVIA.PLCopenXMLCommon.GraphicalObjectBase gob;
				_table.TryGetValue(nLocalId, out gob);
				return gob;
			}
		}

		/// <summary>
		/// Yields the table's values, whose order follows the dictionary rather than the insertion
		/// order kept in _objects.
		/// </summary>
		public IEnumerable<ELREVIA.PLCopenXMLCommon.GraphicalObjectBase> GetAllObjects()
		{
			return _table.Values;
		}

		/// <summary>
		/// Keeps list and table in step for exported objects; callers take the id from
		/// GetNextLocalId just before, so it is not yet in the table.
		/// </summary>
		private void AddObject(ELREVIA.PLCopenXMLCommon.GraphicalObjectBase gob)
		{
			_objects.Add(gob);
			_table[gob.LocalId] = gob;
		}

        /// <summary>
        /// Returns the lowest free id at or above the candidate. With ids 0, 1 and 3 taken and
        /// candidate 0, it returns 2, and keeps returning 2 until an object with id 2 is added. The
        /// next call then returns 4.
        /// </summary>
        private ulong GetNextLocalId()
        {
            while (_table.ContainsKey(_nNextLocalIdCandidate))
            {
                ++_nNextLocalIdCandidate;
            }
            return _nNextLocalIdCandidate;
        }

        /// <summary>
        /// Walks the model and emits matching XML-side objects into the owning SFC. _sfcObjectLast
        /// is the object that the next sequential element's input connects to.
        /// </summary>
        private class ExportVisitor : ISFCElementVisitor
        {
            private SFC _sfc;
            ELREVIA.PLCopenXMLCommon.SFCObjectBase _sfcObjectLast;
            /// <summary>
            /// Model item to emitted object; VisitStep reads it to find the Action built for each
            /// association.
            /// </summary>
            Dictionary<ISFCItem, ELREVIA.PLCopenXMLCommon.GraphicalObjectBase> _map = new Dictionary<ISFCItem, ELREVIA.PLCopenXMLCommon.GraphicalObjectBase>();
            IPLCopenXMLExportReporter _reporter;

            internal ExportVisitor(SFC sfc, IPLCopenXMLExportReporter reporter)
            {
                if (sfc == null)
                {
                    throw new ArgumentNullException("sfc");
                }
                if (reporter == null)
                {
                    throw new ArgumentNullException("reporter");
                }

                _sfc = sfc;
                _reporter = reporter;
            }

            /// <summary>
            /// Elements are visited in segment order, so each one connects to the element visited
            /// just before it.
            /// </summary>
            public void VisitSegment(ISFCSegment sfcsegment)
            {
                for (Int32 unit = 0; unit < sfcsegment.ElementCount; unit++)
                {
                    sfcsegment.GetElement(unit).Accept(this);
                }
            }

            /// <summary>
            /// A transition becomes two objects. First comes an input variable holding the
            /// transition's name. Then comes a transition whose main input links to the previous
            /// object with formal parameter "sfc", and whose condition input links to that
            /// variable.
            /// </summary>
            public void VisitTransition(ISFCTransition sfctrans)
            {
                // The variable is added before the transition's id is requested, so the two ids
                // differ.
                ulong nVariableLocalId = _sfc.GetNextLocalId();
                ELREVIA.PLCopenXMLCommon.ConnectionPointOut connVariable = new ELREVIA.PLCopenXMLCommon.ConnectionPointOut(null, null, null, null, null, false);
                ELREVIA.PLCopenXMLCommon.AddData variableAddData = GetAddData(sfctrans, null, "inVariable");
                ELREVIA.PLCopenXMLCommon.InVariable variable = new ELREVIA.PLCopenXMLCommon.InVariable(null, variableAddData, null, nVariableLocalId, 0, 0, null, 0, connVariable, sfctrans.Name.Value.Value, false, ELREVIA.PLCopenXMLCommon.EdgeModifier.None, ELREVIA.PLCopenXMLCommon.StorageModifier.None);
                // The helper variable is not mapped and does not become _sfcObjectLast, so the
                // transition input created next still points at the element before it.
                AddObject(null, variable);

                ulong nTransitionLocalId = _sfc.GetNextLocalId();
                ELREVIA.PLCopenXMLCommon.ConnectionPointIn conTrans = CreateConnectionPointIn("sfc");
                ELREVIA.PLCopenXMLCommon.Connection connTrans = new ELREVIA.PLCopenXMLCommon.Connection(null, null, null, nVariableLocalId, null);
                ELREVIA.PLCopenXMLCommon.Connections consTrans = new ELREVIA.PLCopenXMLCommon.Connections(new LList<ELREVIA.PLCopenXMLCommon.Connection>{connTrans});
                ELREVIA.PLCopenXMLCommon.ConnectionPointIn connTrans2 = new ELREVIA.PLCopenXMLCommon.ConnectionPointIn(null, consTrans, null, null);
                ELREVIA.PLCopenXMLCommon.AddData transitionAddData = AddAttributes(sfctrans);
                transitionAddData = GetAddData(sfctrans, transitionAddData, "transition");
                ELREVIA.PLCopenXMLCommon.Transition transition = new ELREVIA.PLCopenXMLCommon.Transition(null, transitionAddData, null, nTransitionLocalId, 0, 0, null, conTrans, connTrans2, 0);
                AddObject(sfctrans, transition);

                _sfcObjectLast = transition;
            }

            /// <summary>
            /// Emits the step linked to the previous object, then each action association, and
            /// finally, when at least one Action came out, an action block holding those actions.
            /// </summary>
            public void VisitStep(ISFCStep sfcstep)
            {
                ulong nStepLocalId = _sfc.GetNextLocalId();
                ELREVIA.PLCopenXMLCommon.ConnectionPointIn conStep = CreateConnectionPointIn(null);
                ELREVIA.PLCopenXMLCommon.ConnectionPointOutAction conActions = null;

                // The action output point, with formal parameter "x", exists only for steps that
                // have associations.
                if (sfcstep.ActionCount > 0)
                {
                    conActions = new ELREVIA.PLCopenXMLCommon.ConnectionPointOutAction(null, null, null, null, "x");
                }

                ELREVIA.PLCopenXMLCommon.AddData stepAddData = AddAttributes(sfcstep);
                stepAddData = GetAddData(sfcstep, stepAddData, "step");
                ELREVIA.PLCopenXMLCommon.Step step = new ELREVIA.PLCopenXMLCommon.Step(null, stepAddData, null, nStepLocalId, 0, 0, null, conStep, conActions, sfcstep.Name.Value.Value, sfcstep.InitStep, 0);
                AddObject(sfcstep, step);
                // Set before the actions are visited, so the action block's input links to this
                // step; associations themselves never change _sfcObjectLast.
                _sfcObjectLast = step;

                if (sfcstep.ActionCount > 0)
                {
                    LList<ELREVIA.PLCopenXMLCommon.Action> actions = new LList<ELREVIA.PLCopenXMLCommon.Action>();
                        
                    for (int i = 0; i < sfcstep.ActionCount; i++)
                    {
                        ISFCActionAssociation action = sfcstep.GetActionAssociation(i);
                        // Visiting an association adds its Action to the SFC as a separate object
                        // as well, and the map lookup then collects it for the block.
                        action.Accept(this);
                        ELREVIA.PLCopenXMLCommon.GraphicalObjectBase actionGob;
                        _map.TryGetValue(action, out actionGob);

                        if (actionGob is ELREVIA.PLCopenXMLCommon.Action)
                        {
                            actions.Add(actionGob as ELREVIA.PLCopenXMLCommon.Action);				
                        }
                    }

                    if (actions.Count > 0)
                    {
                        // Create ActionBlock for those Action (make no sense to have no ActionBlock)
                        ulong actionBlockId = _sfc.GetNextLocalId();
                        ELREVIA.PLCopenXMLCommon.ConnectionPointIn actionBlockCon = CreateConnectionPointIn(null);
                        ELREVIA.PLCopenXMLCommon.AddData actionBlockAddData = GetAddData(sfcstep, null, "actionBlock");
                        ELREVIA.PLCopenXMLCommon.ActionBlock actionBlock = new ELREVIA.PLCopenXMLCommon.ActionBlock(null, actionBlockAddData, null, actionBlockId, 0, 0, null, false, actionBlockCon, actions);
                        AddObject(null, actionBlock);
                    }
                }
            }

            /// <summary>
            /// Packs the element's attributes into an XML document under the element key. There is
            /// one "attribute" child per attribute whose value is not empty, carrying the attribute
            /// id as text in "guid". A null element yields null, and GetAddData then starts a fresh
            /// AddData.
            /// </summary>
            ELREVIA.PLCopenXMLCommon.AddData AddAttributes(ISFCElement sfcElement)
            {
                ELREVIA.PLCopenXMLCommon.AddData result = null;
                if (sfcElement != null)
				{
                    LDictionary<string, XmlDocument> dict = new LDictionary<string, XmlDocument>();
                    XmlDocument document = new XmlDocument();
                    XmlElement element = document.CreateElement("attributes");

                    document.AppendChild(element);
                    
					foreach (ISFCAttribute attr in sfcElement.Attributes)
					{
                        string guidStr = attr.AttributeId.ToString();
                        string valueStr = attr.Value.Value;
                        if (!string.IsNullOrEmpty(valueStr))
                        {
                            XmlElement valueElem = document.CreateElement("attribute");
                            valueElem.SetAttribute("guid", guidStr);
                            valueElem.InnerText = valueStr;

                            element.AppendChild(valueElem);
                        }
					}

                    // Even with no non-empty attributes, an empty attributes document is still
                    // stored under the key.
                    dict[_3S_PLCOPENXML_SFC_ELEMENT] = document;
                    result = new ELREVIA.PLCopenXMLCommon.AddData(dict);
				}
                return result;
            }

            /// <summary>
            /// A branch becomes a divergence, one sub-chain per segment, and a convergence.
            /// Divergence and convergence are simultaneous or selection according to Parallel.
            /// </summary>
            public void VisitBranch(ISFCBranch sfcbranch)
            {
                ulong nDivergenceId = _sfc.GetNextLocalId();
                Int32 cSegments = sfcbranch.SegmentCount;

                ELREVIA.PLCopenXMLCommon.ConnectionPointIn conDivergence = CreateConnectionPointIn(null);
                IList<ELREVIA.PLCopenXMLCommon.ConnectionPointOut> conDivergenceOuts = new LList<ELREVIA.PLCopenXMLCommon.ConnectionPointOut>(cSegments);
                IList<ELREVIA.PLCopenXMLCommon.ConnectionPointIn> conConvergenceIns = new LList<ELREVIA.PLCopenXMLCommon.ConnectionPointIn>(cSegments);
                ELREVIA.PLCopenXMLCommon.ConnectionPointOut conConvergence = new ELREVIA.PLCopenXMLCommon.ConnectionPointOut(null, null, null, null, null, false);
                ELREVIA.PLCopenXMLCommon.AddData addDataDiv = AddAttributes(sfcbranch);
                if (sfcbranch.Parallel)
                {
                    addDataDiv = GetAddData(sfcbranch, addDataDiv, "simultaneousDivergence");
                }
                else
                {
                    addDataDiv = GetAddData(sfcbranch, addDataDiv, "selectionDivergence");

                }
                ELREVIA.PLCopenXMLCommon.Divergence divergence = new ELREVIA.PLCopenXMLCommon.Divergence(null, addDataDiv, null, nDivergenceId, 0, 0, sfcbranch.Name.Value.Value, null, sfcbranch.Parallel, conDivergence, conDivergenceOuts);

                // Added before the segments are visited, so the divergence gets a lower id than
                // anything inside the branch.
                AddObject(sfcbranch, divergence);

                for (int unit = 0; unit < cSegments; unit++)
                {
                    // Resetting here makes each segment's first element link to the divergence
                    // instead of to the end of the previous segment.
                    _sfcObjectLast = divergence;
                    ELREVIA.PLCopenXMLCommon.ConnectionPointOut divergenceConOut = new ELREVIA.PLCopenXMLCommon.ConnectionPointOut(null, null, null, null, "sfc", false);
                    conDivergenceOuts.Add(divergenceConOut);
                    ISFCSegment sfcsegment = sfcbranch.GetSegment(unit);
                    sfcsegment.Accept(this);
                    // Created after the segment is visited, so this convergence input links to the
                    // segment's last emitted object; for an empty segment that is the divergence
                    // itself.
                    ELREVIA.PLCopenXMLCommon.ConnectionPointIn convergenceConIn = CreateConnectionPointIn("sfc");
                    conConvergenceIns.Add(convergenceConIn);
                }

                // Requested only after all segments are emitted, so the convergence gets the next
                // free id after every inner object.
                ulong nConvergenceId = _sfc.GetNextLocalId();

                ELREVIA.PLCopenXMLCommon.AddData addDataConv = null;
                if (sfcbranch.Parallel)
                {
                    addDataConv = GetAddData(sfcbranch, addDataConv, "simultaneousConvergence");
                }
                else
                {
                    addDataConv = GetAddData(sfcbranch, addDataConv, "selectionConvergence");

                }
                ELREVIA.PLCopenXMLCommon.Convergence convergence = new ELREVIA.PLCopenXMLCommon.Convergence(null, addDataConv, null, nConvergenceId, 0, 0, null, sfcbranch.Parallel, conConvergenceIns, conConvergence);
                AddObject(null, convergence);
                // Elements after the branch link to the convergence.
                _sfcObjectLast = convergence;
            }

            /// <summary>
            /// A jump is emitted as a jump-step object named by the jump, with "jump" as the tag
            /// passed to the add-data providers.
            /// </summary>
            public void VisitJump(ISFCJump sfcjump)
            {
                UInt64 localId = _sfc.GetNextLocalId();
                ELREVIA.PLCopenXMLCommon.ConnectionPointIn connectionPointIn = CreateConnectionPointIn(null);
                
                ELREVIA.PLCopenXMLCommon.AddData jumpAddData = AddAttributes(sfcjump);
                jumpAddData = GetAddData(sfcjump, jumpAddData, "jump");
                
                ELREVIA.PLCopenXMLCommon.JumpStep jump = new ELREVIA.PLCopenXMLCommon.JumpStep(sfcjump.Name.Value.Value, null, jumpAddData, null, localId, 0, 0, null, connectionPointIn, 0);
                AddObject(sfcjump, jump);
                _sfcObjectLast = jump;
            }

            public void VisitMacro(ISFCMacro sfcMacro)
            {
                ELREVIA.PLCopenXMLCommon.ConnectionPointIn connectionPointIn = CreateConnectionPointIn(null);
                // The macro body becomes a separate SFC with its own tables, so its local ids are
                // numbered independently of the outer ones.
                SFC sfcLang = new SFC(sfcMacro.GetSegment(), _sfc._implObj, _reporter);
                ulong nMacroLocalId = _sfc.GetNextLocalId();
                ELREVIA.PLCopenXMLCommon.AddData macroAddData = AddAttributes(sfcMacro);
                macroAddData = GetAddData(sfcMacro, macroAddData, "macroStep");
                MacroStep macro = new MacroStep(null, macroAddData, null, nMacroLocalId, 0, 0, null, connectionPointIn, sfcMacro.Name.Value.Value, sfcLang, 0);
                AddObject(sfcMacro, macro);
                _sfcObjectLast = macro;
            }

            /// <summary>
            /// Turns an association into an Action. The first token of the qualifier text picks the
            /// qualifier: an identifier counts by its text, and a Set or Reset operator as "S" or
            /// "R". The remaining text, trimmed, becomes the inline action.
            /// </summary>
            public void VisitActionAssociation(ISFCActionAssociation sfcaa)
            {
                ulong actionId = _sfc.GetNextLocalId();
   
                IToken firstToken = null;
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(sfcaa.Qualifier.Value.Value, false, false, false, false);
                string qualifierString = String.Empty;

                scanner.GetNext(out firstToken);

                // Any other first token leaves the qualifier string empty, which falls to the
                // default case below.
                if (firstToken.Type == TokenType.Identifier 
                    || (firstToken.Type == TokenType.Operator && (scanner.GetOperator(firstToken) == Operator.Set || scanner.GetOperator(firstToken) == Operator.Reset)))
                {
                    if (firstToken.Type == TokenType.Identifier)
                    {
                        qualifierString = scanner.GetIdentifier(firstToken);
                    }
                    else if (scanner.GetOperator(firstToken) == Operator.Set)
                    {
                        qualifierString = "S";
                    }
                    else if (scanner.GetOperator(firstToken) == Operator.Reset)
                    {
                        qualifierString = "R";
                    }
                }

                // SourceOffset is read after the single GetNext call, so only the text following
                // the first token is kept.
                string inlineAction = sfcaa.Qualifier.Value.Value.Substring(scanner.SourceOffset).Trim();

                ELREVIA.PLCopenXMLCommon.Qualifier qualifier;
                switch (qualifierString)
                {
                    case "P1":
                        qualifier = ELREVIA.PLCopenXMLCommon.Qualifier.Pulse_Rising_Edge;
                        break;
                    case "N":
                        qualifier = ELREVIA.PLCopenXMLCommon.Qualifier.Non_Stored;
                        break;
                    case "P0":
                        qualifier = ELREVIA.PLCopenXMLCommon.Qualifier.Pulse_Falling_Edge;
                        break;
                    // "R0" and "S0" are exported with the same qualifiers as "R" and "S".
                    case "R0": //$NON-NLS-0$
                    case "R":
                        qualifier = ELREVIA.PLCopenXMLCommon.Qualifier.Reset;
                        break;
                    case "S0": //$NON-NLS-0$
                    case "S":
                        qualifier = ELREVIA.PLCopenXMLCommon.Qualifier.Set;
                        break;
                    case "L":
                        qualifier = ELREVIA.PLCopenXMLCommon.Qualifier.Limited;
                        break;
                    case "D":
                        qualifier = ELREVIA.PLCopenXMLCommon.Qualifier.Delayed;
                        break;
                    case "P":
                        qualifier = ELREVIA.PLCopenXMLCommon.Qualifier.Pulse;
                        break;
                    case "DS":
                        qualifier = ELREVIA.PLCopenXMLCommon.Qualifier.Dealyed_Stored;
                        break;
                    case "DL":
                        qualifier = ELREVIA.PLCopenXMLCommon.Qualifier.Delayed_Limited;
                        break;
                    case "SD":
                        qualifier = ELREVIA.PLCopenXMLCommon.Qualifier.Stored_Delayed;
                        break;
                    case "SL":
                        qualifier = ELREVIA.PLCopenXMLCommon.Qualifier.Stored_Limited;
                        break;
                    // An unrecognized qualifier, such as an identifier "X", is exported as
                    // non-stored and reported with the text that was read.
                    default:
                        qualifier = ELREVIA.PLCopenXMLCommon.Qualifier.Non_Stored;
                        _reporter.ReportWarning(_sfc._implObj.OwnerObject.MetaObject.ProjectHandle, _sfc._implObj.OwnerObject.MetaObject.ObjectGuid, string.Format(Strings.ExportWarning_SFC_UnknownQualifier, qualifierString));
                        break;
                }

                ELREVIA.PLCopenXMLCommon.AddData actionAddData = AddAttributes(sfcaa);
                actionAddData = GetAddData(sfcaa, actionAddData, "action");
                // The action has an empty output connection and is not linked to any object; only
                // the action block that lists it ties it to its step.
                ELREVIA.PLCopenXMLCommon.Action action = new ELREVIA.PLCopenXMLCommon.Action(null, actionAddData, null, actionId, 0, 0, null, qualifier, inlineAction, string.Empty, sfcaa.Name.Value.Value, ELREVIA.PLCopenXMLCommon.ConnectionPointOut.Empty);

                AddObject(sfcaa, action);
            }

            /// <summary>
            /// Adds every registered SFC add-data provider's data for the given element tag to
            /// addData, or to a new AddData when none is passed; entries with null content are
            /// skipped.
            /// </summary>
            private ELREVIA.PLCopenXMLCommon.AddData GetAddData(ISFCItem item, ELREVIA.PLCopenXMLCommon.AddData addData, string stElement)
            {
                ELREVIA.PLCopenXMLCommon.AddData sfcAddData;
                if (addData == null)
                {
                    sfcAddData = new ELREVIA.PLCopenXMLCommon.AddData();
                }
                else
                {
                    sfcAddData = addData;
                }

                foreach (IPLCopenXMLAddDataProviderSFC provider in APEnvironment.AddDataProviders)
                {
                    ELREVIA.PLCopenXMLCommon.IData[] addDataObjects = provider.GetAddDataObjectSFCBody(stElement, _sfc._implObj.OwnerObject.MetaObject.ProjectHandle, _sfc._implObj.OwnerObject.MetaObject.ObjectGuid, item, _reporter);
                    if (addDataObjects != null)
                    {
                        foreach (ELREVIA.PLCopenXMLCommon.IData obj in addDataObjects)
                        {
                            if (obj.Content != null)
                            {
                                // The unknown-handling enum value is passed on as its name string.
                                sfcAddData.AddNewData(obj.Name, Enum.GetName(typeof(ELREVIA.PLCopenXMLCommon.HandleUnknown), obj.HandleUnknown), obj.Content);
                            }
                        }
                    }
                }
                return sfcAddData;
            }

            /// <summary>
            /// Records item-to-object mappings only for real model items; helper objects such as
            /// the transition variable, the action block and the convergence pass null and are not
            /// mapped.
            /// </summary>
            private void AddObject(ISFCItem sfcItem, ELREVIA.PLCopenXMLCommon.GraphicalObjectBase gob)
            {
                if (sfcItem != null)
                {
                    _map[sfcItem] = gob;
                }
                // Adding to the SFC is what marks the id as used for the next GetNextLocalId call.
                _sfc.AddObject(gob);
            }

            /// <summary>
            /// Links a new input to the previously emitted object with the given formal parameter.
            /// Before any object exists, as for the first element of a top-level segment, the input
            /// has no connections.
            /// </summary>
            private ELREVIA.PLCopenXMLCommon.ConnectionPointIn CreateConnectionPointIn(String stFormalParameter)
            {
                if (_sfcObjectLast == null)
                {
                    return new ELREVIA.PLCopenXMLCommon.ConnectionPointIn(null, null, null, null);
                }
                ELREVIA.PLCopenXMLCommon.Connection connection = new ELREVIA.PLCopenXMLCommon.Connection(null, null, null, _sfcObjectLast.LocalId, stFormalParameter);
                ELREVIA.PLCopenXMLCommon.Connections connections = new ELREVIA.PLCopenXMLCommon.Connections(new LList<ELREVIA.PLCopenXMLCommon.Connection> { connection });
                return new ELREVIA.PLCopenXMLCommon.ConnectionPointIn(null, connections, null, null);
            }

        }
	    /// <summary>
	    /// Key under which AddAttributes stores the attribute document in each element's additional
	    /// data.
	    /// </summary>
	    public static readonly string _3S_PLCOPENXML_SFC_ELEMENT = "http://www.3s-software.com/plcopenxml/sfc/element";
	    public static readonly string _3S_PLCOPENXML_SFC_OBJECT = "http://www.3s-software.com/plcopenxml/sfc/object";
    }
}
