/*
 * Converts PLCopenXML SFC graphical objects into SFC model elements during import, one
 * CreateImplementationPart overload per object kind. Each overload removes the object's local id
 * from the shared pending list. Unsupported kinds return null, several with a warning. Steps,
 * macro steps, jump steps, transitions and actions become new elements that are stored in the
 * results dictionary by local id and get attributes and add data from the XML. Step-like elements
 * are placed into segment containers by ConnectOrCreate. Convergences are paired with their
 * divergence and recorded as branch containers, and action blocks collect their actions into
 * action-block containers; the caller-supplied containers list carries all of these back out.
 */
using ELREVIA.PLCopenXMLCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.SFCObject.MetaSteps;
using System.Diagnostics;


namespace PELTELOR.ElreVia.SFCObject.PLCopenXML
{
	#region SFCImplementationPart

	/// <summary>
	/// Wraps the created element so the caller gets it back; the ActionBlock overload reads
	/// _sfcElement from the part that the Action overload returns.
	/// </summary>
	internal class SFCImplementationPart
	{
		internal readonly ISFCElement _sfcElement;
		internal SFCImplementationPart(ISFCElement sfcElement)
		{
			_sfcElement = sfcElement;
		}
	}

	#endregion

	internal class SFCImplementationPartFactory : IImplementationPartFactory<SFCImplementationPart>
	{
		private LList<ulong> _created = new LList<ulong>();

		/// <summary>
		/// All reference arguments are required. The results and containers collections are filled
		/// in place, so the caller sees every element and container this factory creates.
		/// </summary>
		internal SFCImplementationPartFactory(
			SFC sfc, ISFCElementFactory sfcElementFactory, IList<ulong> pending, 
			IDictionary<ulong, ISFCItem> results, LList<ISFCTouchedContainer> containers, //out
			ulong nTerminalLocalId,
			IPLCopenXMLImportReporter reporter)
		{
			if (sfc == null) throw new ArgumentNullException("sfc");
			if (sfcElementFactory == null) throw new ArgumentNullException("sfcElementFactory");
			if (pending == null) throw new ArgumentNullException("pending");
			if (results == null) throw new ArgumentNullException("results");
			if (containers == null) throw new ArgumentNullException("containers");
			if (reporter == null) throw new ArgumentNullException("reporter");

			_sfc = sfc;
			_pending = pending;
			_sfcElementFactory = sfcElementFactory;
			_nTerminalLocalId = nTerminalLocalId;
			_reporter = reporter;
			_results = results;
			_containers = containers;
		}

		/// <summary>
		/// Collects the add data entries as LocalData objects and passes them, with the target
		/// item, to every reader registered in APEnvironment.AddDataReaders. If there is no add
		/// data, or the result is not an IData array, or it is empty, no reader is called.
		/// </summary>
		private void ReadAddData(AddData addData, ISFCItem item, IPLCopenXMLImportReporter reporter)
		{
			if (addData == null)
				return;
			IData[] datas = addData.GetAll<LocalData>((name, handleUnknown, content) => new LocalData(name, handleUnknown, content)) 
				as IData[];
			if (datas == null || datas.Length == 0)
				return;

			foreach (var addDataReader in APEnvironment.AddDataReaders)
			{
				addDataReader.ReadAddDataObjectSFCBody(
					datas, 
					item,
					reporter);
			}
		}

		/// <summary>
		/// Finds the segment that this object continues. A touch equal to the object's own id means
		/// a segment already points at the object, so the touch's direction is returned. A non-Head
		/// touch equal to the object's predecessor id means the segment ends where this object
		/// starts, so Tail is returned. Only SFCTouchedSegment containers are searched, in
		/// insertion order. The out direction defaults to Head and has no meaning when null is
		/// returned.
		/// </summary>
		private ISFCTouchedContainer GetReferencingContainer(ulong nLocalId, ulong nRefId, out TouchDirection touchDirection)
		{
			touchDirection = TouchDirection.Head;
			if (_containers != null)
			{
				foreach (var container in _containers)
				{
					if (container is SFCTouchedSegment)
					{
						var sfcTouchedSegment = container as SFCTouchedSegment;
						foreach (var touch in sfcTouchedSegment.Touch.Touches)
						{
							if (touch.Value == nLocalId)
							{
								touchDirection = touch.Key;
								return sfcTouchedSegment;
							}
							else if (touch.Value == nRefId && touch.Key != TouchDirection.Head)
							{
								touchDirection = TouchDirection.Tail;
								return sfcTouchedSegment;
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Places a step-like element into a segment. Example: a segment whose Tail touch is 5 and
		/// a step 7 whose input refers to 5 yields Tail, so 7 is appended and becomes the new tail.
		/// If no segment matches, a new one is created with head set to the predecessor and tail
		/// set to the object. When the object has no inputs, only the tail is set.
		/// </summary>
		private void ConnectOrCreate(GraphicalObjectBase gob, ISFCSegmentElement sfcSegmentElement)
		{
			if (sfcSegmentElement == null)
				return;
			TouchDirection touchDirection;
			// Without input connections the object's own id stands in for the predecessor, so it
			// can match only through its own id.
			ulong nReferenceId_TouchDirHead = gob.LocalId;
			var connections = gob.GetInputConnections();
			if (connections != null)
			{
				// Only the first input connection is followed, so a step-like object is treated as
				// having one predecessor.
				nReferenceId_TouchDirHead = connections.First().RefLocalId;
			}
			var container = GetReferencingContainer(gob.LocalId, nReferenceId_TouchDirHead, out touchDirection);
			if (container != null)
			{
				var sfcContainer = container as SFCTouchedSegment;
				if (sfcContainer != null)
				{
					var sfcSegment = sfcContainer.SFCItem as ISFCSegment;
					if (touchDirection == TouchDirection.Head)
					{
						// The segment's head pointed at this object, so it goes first. The head
						// then moves to this object's predecessor, or is removed when nothing
						// precedes it.
						sfcSegment.InsertElement(0, sfcSegmentElement);
						if (connections != null)
							sfcContainer.Touch.Set(TouchDirection.Head, nReferenceId_TouchDirHead);
						else
							sfcContainer.Touch.Remove(TouchDirection.Head);
					}
					else if (touchDirection == TouchDirection.Tail)
					{
						sfcSegment.AppendElement(sfcSegmentElement);
						sfcContainer.Touch.Set(TouchDirection.Tail, gob.LocalId);
					}
				}
			}
			else if (sfcSegmentElement != null)
			{
				var sfcSegment = _sfcElementFactory.CreateSegment();
				{
					sfcSegment.AppendElement(sfcSegmentElement);	
					SegmentTouch segmentTouch;
					if (connections != null)
						segmentTouch = new SegmentTouch(gob.GetInputConnections().First().RefLocalId, gob.LocalId);
					else
					{
						segmentTouch = new SegmentTouch();
						segmentTouch.Set(TouchDirection.Tail, gob.LocalId);
					}
					container = new SFCTouchedSegment(sfcSegment, segmentTouch);
					_containers.Add(container);
				}
			}
		}

		/// <summary>
		/// Walks backward from a convergence along first input connections until it reaches a
		/// divergence. A nested convergence is resolved by recursion to its own divergence, and the
		/// walk resumes from there, which skips the whole inner branch. The result is null when an
		/// object has no inputs or when a referenced id is not found in the SFC.
		/// </summary>
		private Divergence FindDivergence(Convergence convergence)
		{
			GraphicalObjectBase gob = convergence;
			Divergence sfcDivergence = null;

			while (gob != null)
			{
				var connections = gob.GetInputConnections();
				if (connections == null)
					break;
				var connection = connections.First();
				if (connection != null)
				{
					ulong nReferenceId = connection.RefLocalId;
					gob = _sfc[nReferenceId];
					if (gob is Convergence)
					{
						gob = FindDivergence(gob as Convergence);
					}
					else if (gob is Divergence)
					{
						sfcDivergence = gob as Divergence;
						break;
					}
				}
			}
			return sfcDivergence;
		}

		/// <summary>
		/// Copies attribute values from the add data entry keyed by SFC._3S_PLCOPENXML_SFC_ELEMENT.
		/// Each "attribute" child under its "attributes" element supplies a guid and a text value.
		/// Entries without a guid are reported and skipped, and guids the element does not know are
		/// ignored. The cast requires each element passed here to be an ISFCAttributeContainer.
		/// </summary>
		private void SetAttributes(GraphicalObjectBase gob, ISFCElement sfcElement)
		{
			if (gob.AddData != null)
			{
				var element = gob.AddData[SFC._3S_PLCOPENXML_SFC_ELEMENT];
				if (element != null)
				{
					var attributes = element["attributes"];
					if (attributes != null && attributes.NodeType == XmlNodeType.Element)
					{
						foreach (XmlNode node in attributes.ChildNodes)
						{
							if (node.NodeType == XmlNodeType.Element && node.Name == "attribute")
							{
								string stValue;
								Guid guid = ReadSFCAttribute(node as XmlElement, _reporter, out stValue);
								if (guid != Guid.Empty)
								{
									var iSFCAttribute = ((ISFCAttributeContainer)sfcElement).GetAttribute(guid);
									if (iSFCAttribute != null)
									{
										iSFCAttribute.Value.Value = stValue;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the attribute's guid and inner text. If the guid attribute is missing, it
		/// reports an error and returns Guid.Empty with an empty value, and the caller skips that
		/// result. A malformed guid string makes the Guid constructor throw FormatException.
		/// </summary>
		private static Guid ReadSFCAttribute(XmlElement element, IPLCopenXMLImportReporter reporter, out string stValue)
		{
			Guid guid = Guid.Empty;
			stValue = String.Empty;
			if (element == null)
				throw new ArgumentNullException("element");
			if (reporter == null)
				throw new ArgumentNullException("reporter");
			if (element.HasAttribute("guid"))
			{
				string stGuid = element.GetAttribute("guid");
				guid = new Guid(stGuid);
				stValue = element.InnerText;
			}
			else
			{
				reporter.ReportError(Strings.ImportError_Guid_SFCAttributeMissing);
			}
			return guid;
		}

		#region IImplementationPartFactory<SFCImplementationPart>

		/// <summary>
		/// In debug builds Debug.Fail signals that a standalone comment was reached; the id is
		/// still removed so it does not stay pending.
		/// </summary>
		public SFCImplementationPart CreateImplementationPart(Comment comment)
		{
			Debug.Fail("Comments must be associated with elements.");
			_pending.Remove(comment.LocalId);
			return null;
		}

		public SFCImplementationPart CreateImplementationPart(Error error)
		{
			_pending.Remove(error.LocalId);
			return null;
		}

		public SFCImplementationPart CreateImplementationPart(Connector connector)
		{
			_pending.Remove(connector.LocalId);
			return null;
		}

		public SFCImplementationPart CreateImplementationPart(Continuation continuation)
		{
			_pending.Remove(continuation.LocalId);
			return null;
		}

		/// <summary>
		/// Action blocks are kept only when their first input refers to a Step. Each action is
		/// built through the Action overload, which also records it in the results. The
		/// associations are then collected into an SFCTouchedActionBlock holding the block's id and
		/// the step's id. The block itself never yields a part.
		/// </summary>
		public SFCImplementationPart CreateImplementationPart(ActionBlock actionBlock)
		{
			_pending.Remove(actionBlock.LocalId);
			var connections = actionBlock.GetInputConnections();
			if (connections != null)
			{
				ulong nReferenceId = connections.First().RefLocalId;
				var gob = _sfc[nReferenceId];
				if (gob != null && gob is Step)
				{
					var sfcTouchedActionBlock = new SFCTouchedActionBlock(actionBlock.LocalId, nReferenceId);

					foreach (var action in actionBlock.Actions)
					{
						var implPart = CreateImplementationPart(action);
						var iSFCActionAssociation = implPart._sfcElement as ISFCActionAssociation;
						ReadAddData(action.AddData, iSFCActionAssociation, _reporter);
						sfcTouchedActionBlock.Add(iSFCActionAssociation);
					}
					_containers.Add(sfcTouchedActionBlock);
				}
			}
			return null;
		}

		public SFCImplementationPart CreateImplementationPart(VendorElement vendorElement)
		{
			_reporter.ReportWarning(Strings.ImportWarning_SFC_VendorElementIgnored);
			_pending.Remove(vendorElement.LocalId);
			return null;
		}

		public SFCImplementationPart CreateImplementationPart(Block block)
		{
			_reporter.ReportWarning(Strings.ImportWarning_SFC_BlockIgnored);
			_pending.Remove(block.LocalId);
			return null;
		}

		public SFCImplementationPart CreateImplementationPart(InVariable inVariable)
		{
			_pending.Remove(inVariable.LocalId);
			return null;
		}

		public SFCImplementationPart CreateImplementationPart(OutVariable outVariable)
		{
			_reporter.ReportWarning(Strings.ImportWarning_SFC_OutVariableIgnored);
			_pending.Remove(outVariable.LocalId);
			return null;
		}

		public SFCImplementationPart CreateImplementationPart(InOutVariable inOutVariable)
		{
			_reporter.ReportWarning(Strings.ImportWarning_SFC_InOutVariableIgnored);
			_pending.Remove(inOutVariable.LocalId);
			return null;
		}

		public SFCImplementationPart CreateImplementationPart(Label label)
		{
			_reporter.ReportWarning(Strings.ImportWarning_SFC_LabelIgnored);
			_pending.Remove(label.LocalId);
			return null;
		}

		public SFCImplementationPart CreateImplementationPart(Jump jump)
		{
			_reporter.ReportWarning(Strings.ImportWarning_SFC_JumpIgnored);
			_pending.Remove(jump.LocalId);
			return null;
		}

		public SFCImplementationPart CreateImplementationPart(Return ret)
		{
			_reporter.ReportWarning(Strings.ImportWarning_SFC_ReturnIgnored);
			_pending.Remove(ret.LocalId);
			return null;
		}

		/// <summary>
		/// The step is stored in the results before it is placed into a segment. The initial flag
		/// is copied from the XML.
		/// </summary>
		public SFCImplementationPart CreateImplementationPart(Step step)
		{
			_pending.Remove(step.LocalId);
			var sfcStep = _sfcElementFactory.CreateStep();
			SetAttributes(step, sfcStep);
			sfcStep.Name.Value.Value = step.Name;
			sfcStep.InitStep = step.IsInitial;
			_results[step.LocalId] = sfcStep;
			ConnectOrCreate(step, sfcStep);
			ReadAddData(step.AddData, sfcStep, _reporter);
			return new SFCImplementationPart(sfcStep);
		}

		public SFCImplementationPart CreateImplementationPart(MacroStep macroStep)
		{
			_pending.Remove(macroStep.LocalId);
			var sfcMacro = _sfcElementFactory.CreateMacro();
			SetAttributes(macroStep, sfcMacro);
			sfcMacro.Name.Value.Value = macroStep.Name;
			// The new macro's own segment is filled element by element, in index order, from the
			// imported macro step's segment.
			ISFCSegment sfcSegment = macroStep.SegmentMacro;
			if (sfcSegment != null)
			{
				for (int i = 0; i < sfcSegment.ElementCount; i++)
				{
					sfcMacro.GetSegment().AppendElement(sfcSegment.GetElement(i));
				}
			}

			_results[macroStep.LocalId] = sfcMacro;
			ConnectOrCreate(macroStep, sfcMacro);
			ReadAddData(macroStep.AddData, sfcMacro, _reporter);
			return new SFCImplementationPart(sfcMacro);
		}

		public SFCImplementationPart CreateImplementationPart(JumpStep jumpStep)
		{
			_pending.Remove(jumpStep.LocalId);
			var sfcJump = _sfcElementFactory.CreateJump();
			SetAttributes(jumpStep, sfcJump);
			// A jump's name holds the name of the step it targets.
			sfcJump.Name.Value.Value = jumpStep.Target;
			_results[jumpStep.LocalId] = sfcJump;
			ConnectOrCreate(jumpStep, sfcJump);
			ReadAddData(jumpStep.AddData, sfcJump, _reporter);
			return new SFCImplementationPart(sfcJump);
		}

		/// <summary>
		/// The transition's name is taken from the expression of an InVariable connected to the
		/// first condition input. Inline expressions and other sources leave the name unset.
		/// </summary>
		public SFCImplementationPart CreateImplementationPart(Transition transition)
		{
			_pending.Remove(transition.LocalId);
			var sfcTransition = _sfcElementFactory.CreateTransition();
			SetAttributes(transition, sfcTransition);
			var cpiConditions = transition.GetConditionConnections;
			if (cpiConditions != null && cpiConditions.ConnectionsOrExpression is Connections)
			{
				var connections = ((Connections)cpiConditions.ConnectionsOrExpression).GetInputConnections();
				if (connections != null && connections.Count > 0)
				{
					var connection = connections[0];
					var inVariable = _sfc[connection.RefLocalId] as InVariable;
					if (inVariable != null)
					{
						sfcTransition.Name.Value.Value = inVariable.Expression;
					}
				}
			}
			_results[transition.LocalId] = sfcTransition;
			ConnectOrCreate(transition, sfcTransition);
			ReadAddData(transition.AddData, sfcTransition, _reporter);
			return new SFCImplementationPart(sfcTransition);
		}


		/// <summary>
		/// No element is created here; the branch is built when the matching convergence is
		/// processed.
		/// </summary>
		public SFCImplementationPart CreateImplementationPart(Divergence divergence)
		{
			_pending.Remove(divergence.LocalId);

			return null;
		}

		/// <summary>
		/// Builds a branch from the convergence and the divergence found by FindDivergence. The
		/// outer touch has head set to the divergence's predecessor and tail set to the
		/// convergence. The inner tail is the divergence id, where each branch line starts. There
		/// is one inner head for each convergence input, each being the last element of a line.
		/// Without a divergence it only warns and creates nothing.
		/// </summary>
		public SFCImplementationPart CreateImplementationPart(Convergence convergence)
		{
			_pending.Remove(convergence.LocalId);

			Divergence divergence = FindDivergence(convergence);
			if (divergence != null)
			{
				var sfcBranch = _sfcElementFactory.CreateBranch();
				SetAttributes(convergence, sfcBranch);
				// Simultaneous divergences become parallel branches, and the others become
				// alternative branches.
				sfcBranch.Parallel = divergence.Simultaneous;
				sfcBranch.Name.Value.Value = divergence.Name;

				SegmentTouch segmentTouch = new SegmentTouch();
				IEnumerable<Connection> divergenceConnections = divergence.GetInputConnections();
				if (divergenceConnections != null)
				{
					ulong nReferenceId_TouchDirHead = divergenceConnections.First().RefLocalId;
					segmentTouch.Set(TouchDirection.Head, nReferenceId_TouchDirHead);
				}
				segmentTouch.Set(TouchDirection.Tail, convergence.LocalId);

				SFCTouchedBranch sfcTouchedBranch = new SFCTouchedBranch(sfcBranch, segmentTouch);

				sfcTouchedBranch.InnerTail = new TailTouch(divergence.LocalId);

				IEnumerable<Connection> convergenceConnections = convergence.GetInputConnections();
				if (convergenceConnections != null)
				{
					foreach (var connection in convergenceConnections)
					{
						ulong nReferenceId = connection.RefLocalId;
						sfcTouchedBranch.AddInnerHead(new HeadTouch(nReferenceId));
					}
				}

				_containers.Add(sfcTouchedBranch);
				// The branch is stored under the divergence's id, not the convergence's.
				_results[divergence.LocalId] = sfcBranch;
				ReadAddData(convergence.AddData, sfcBranch, _reporter);
				return new SFCImplementationPart(sfcBranch);
			}
			_reporter.ReportWarning(string.Format(Strings.ImportWarning_SFC_NoDivergenceForConvergence));
			return null;
		}

		public SFCImplementationPart CreateImplementationPart(Coil coil)
		{
			_reporter.ReportWarning(Strings.ImportWarning_SFC_CoilIgnored);
			_pending.Remove(coil.LocalId);
			return null;
		}

		public SFCImplementationPart CreateImplementationPart(Contact contact)
		{
			_reporter.ReportWarning(Strings.ImportWarning_SFC_ContactIgnored);
			_pending.Remove(contact.LocalId);
			return null;
		}

		public SFCImplementationPart CreateImplementationPart(LeftPowerRail leftPowerRail)
		{
			_reporter.ReportWarning(Strings.ImportWarning_SFC_LeftPowerRailIgnored);
			_pending.Remove(leftPowerRail.LocalId);
			return null;
		}

		public SFCImplementationPart CreateImplementationPart(RightPowerRail rightPowerRail)
		{
			_reporter.ReportWarning(Strings.ImportWarning_SFC_RightPowerRailIgnored);
			_pending.Remove(rightPowerRail.LocalId);
			return null;
		}

		/// <summary>
		/// Creates an action association named after the referenced action. The qualifier is mapped
		/// to its text form, and an unrecognised qualifier falls back to "N".
		/// </summary>
		public SFCImplementationPart CreateImplementationPart(ELREVIA.PLCopenXMLCommon.Action action)
		{
			_pending.Remove(action.LocalId);
			var sfcAction = _sfcElementFactory.CreateActionAssociation();
			SetAttributes(action, sfcAction);
			sfcAction.Name.Value.Value = action.Reference;
			string stQualifier;
			switch (action.Qualifier)
			{
				case (Qualifier.P1):
					stQualifier = "P1";
					break;
				case (Qualifier.N):
					stQualifier = "N";
					break;
				case (Qualifier.P0):
					stQualifier = "P0";
					break;
				case (Qualifier.R):
					stQualifier = "R";
					break;
				case (Qualifier.S):
					stQualifier = "S";
					break;
				case (Qualifier.L):
					stQualifier = "L";
					break;
				case (Qualifier.D):
					stQualifier = "D";
					break;
				case (Qualifier.P):
					stQualifier = "P";
					break;
				case (Qualifier.DS):
					stQualifier = "DS";
					break;
				case (Qualifier.DL):
					stQualifier = "DL";
					break;
				case (Qualifier.SD):
					stQualifier = "SD";
					break;
				case (Qualifier.SL):
					stQualifier = "SL";
					break;
				default:
					stQualifier = "N";
					break;
			}
			// A non-empty duration is appended after a space; for example, qualifier D with
			// duration "T#2s" gives "D T#2s".
			sfcAction.Qualifier.Value.Value = stQualifier +
				(String.IsNullOrEmpty(action.Duration) ? "" : " " + action.Duration);
			// Add, unlike the indexer used by the other overloads, rejects a local id that is
			// already present.
			_results.Add(action.LocalId, sfcAction);
			ReadAddData(action.AddData, sfcAction, _reporter);
			return new SFCImplementationPart(sfcAction);
		}

		#endregion

		private SFC _sfc;
		/// <summary>
		/// Ids of objects not yet processed; each overload removes the id of the object it handles.
		/// </summary>
		private IList<ulong> _pending;
		private ulong _nTerminalLocalId;
		private IPLCopenXMLImportReporter _reporter;
		private IDictionary<ulong, ISFCItem> _results;
		/// <summary>
		/// Shared with the caller, and receives every segment, branch and action-block container
		/// created here.
		/// </summary>
		private LList<ISFCTouchedContainer> _containers;
		private ISFCElementFactory _sfcElementFactory;
	}
}
