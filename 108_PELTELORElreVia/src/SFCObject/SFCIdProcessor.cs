/*
 * Four visitors walk an SFC element tree in the same order: each node is handled first, then its
 * attribute array, then its children, with branches descending into segments, segments into
 * elements, steps into action associations and macros into their single segment. SFCIdProcessor
 * assigns or reserves item ids through a generator according to a mode. SFCHashProcessor adds
 * every visited item and attribute to, or removes it from, an implementation object.
 * SFCEventProcessor attaches or detaches one shared set of handlers, and SFCStepLabelCollector
 * maps step identifiers to an object name.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject
{
	#region SFCIdProcessor
	/// <summary>
	/// Visitor that gives ids to a subtree's elements and attributes, or feeds their existing ids
	/// to the generator, depending on the mode fixed at construction.
	/// </summary>
	internal class SFCIdProcessor : ISFCElementVisitor
	{
		private IUniqueIdGenerator _idGen;
		private SFCIdProcessorMode _mode;
		/// <summary>
		/// Used only in AddNewIds mode, to find ids already held by another item.
		/// </summary>
		private ISFCImplementationObject _impl;
		
		public SFCIdProcessor(ISFCImplementationObject impl, IUniqueIdGenerator idGen, SFCIdProcessorMode mode)
		{
			_idGen = idGen;
			_mode = mode;
			_impl = impl;
		}
		
		/// <summary>
		/// Throws ArgumentException for an item that is not an SFCItem, because assigning Id needs
		/// that concrete type; -1 means no id yet.
		/// </summary>
		private void Process(ISFCItem sfcitem)
		{
			SFCItem item = sfcitem as SFCItem;
			if (item == null)
				throw new System.ArgumentException("sfcitem is not an SFCItem", "sfcitem");
			switch (_mode)
			{
				case SFCIdProcessorMode.AddNewIds:
					#region SFCIdProcessorMode.AddNewIds
					// For example, an incoming item with Id 5 while the implementation object
					// already holds an item with Id 5 gets a fresh id, while a free Id 7 is kept
					// and passed to Use. An id equal to IdParent is also replaced.
					if (item.Id == -1 || _impl.FindItem(item.Id) != null || item.Id == item.IdParent)
						item.Id = _idGen.GetNext(true);
					else
						if (item.Id != -1)
							_idGen.Use(item.Id);
					#endregion
					break;
				case SFCIdProcessorMode.AddIds:
					#region SFCIdProcessorMode.AddIds
					// Only unset ids are filled, and existing ids are not reported to the
					// generator, so any collisions with them depend on its prior state.
					if (item.Id == -1)
						item.Id = _idGen.GetNext(true);
					#endregion
					break;
				case SFCIdProcessorMode.InitIds:
					#region SFCIdProcessorMode.InitIds
					// Every item is renumbered regardless of its current id.
					item.Id = _idGen.GetNext(true);
					#endregion
					break;
				case SFCIdProcessorMode.InitIdGenerator:
					#region SFCIdProcessorMode.InitIdGenerator
					// Reserves ids that are already present without changing any item, so later
					// GetNext calls skip them.
					if (item.Id != -1)
						_idGen.Use(item.Id);
					#endregion
					break;
			}
		}				
		/// <summary>
		/// A null attribute array is treated as empty; each attribute goes through the item
		/// overload above.
		/// </summary>
		private void Process(ISFCAttribute[] attributes)
		{
			if (attributes != null)
				foreach (ISFCAttribute attr in attributes)
					Process(attr);
		}
		
		#region ISFCElementVisitor Member
		
		public void VisitBranch(ISFCBranch sfcbranch)
		{
			Process(sfcbranch);
			Process(sfcbranch.Attributes);
			for (int n = 0; n < sfcbranch.SegmentCount; n++)
				sfcbranch.GetSegment(n).Accept(this);
		}

		public void VisitTransition(ISFCTransition sfctrans)
		{
			Process(sfctrans);
			Process(sfctrans.Attributes);
		}

		public void VisitSegment(ISFCSegment sfcsegment)
		{
			Process(sfcsegment);
			Process(sfcsegment.Attributes);
			for (int n = 0; n < sfcsegment.ElementCount; n++)
				sfcsegment.GetElement(n).Accept(this);
		}

		public void VisitStep(ISFCStep sfcstep)
		{
			Process(sfcstep);
			Process(sfcstep.Attributes);
			for (int n = 0; n < sfcstep.ActionCount; n++)
				sfcstep.GetActionAssociation(n).Accept(this);
		}

		public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
			Process(sfcaa);
			Process(sfcaa.Attributes);
		}

		public void VisitJump(ISFCJump sfcjump)
		{
			Process(sfcjump);
			Process(sfcjump.Attributes);
		}

		public void VisitMacro(ISFCMacro sfcmacro)
		{
			Process(sfcmacro);
			Process(sfcmacro.Attributes);
			sfcmacro.GetSegment().Accept(this);
		}

		#endregion
	}
	#endregion

	#region SFCHashProcessor
	/// <summary>
	/// Visitor that registers or unregisters a whole subtree with an implementation object, one
	/// call per element and per attribute.
	/// </summary>
	internal class SFCHashProcessor : ISFCElementVisitor
	{
		private SFCImplementationObject _sfcimplobj;
		private bool _bRemove;

		public SFCHashProcessor(SFCImplementationObject sfcimplobj, bool bRemove)
		{
			_sfcimplobj = sfcimplobj;
			_bRemove = bRemove;
		}
		
		/// <summary>
		/// Removal goes by the item's current Id, so it should run while the ids are still the ones
		/// the items had when added.
		/// </summary>
		private void Process(ISFCItem item)
		{
			if (_bRemove)
				_sfcimplobj.RemoveItem(item.Id);
			else
				_sfcimplobj.AddItem(item);
		}
		
		private void Process(ISFCAttribute[] attributes)
		{
			if (attributes != null)
				foreach (ISFCAttribute attr in attributes)
					Process(attr);
		}
		
		#region ISFCElementVisitor Member
		
		public void VisitBranch(ISFCBranch sfcbranch)
		{
			Process(sfcbranch);
			Process(sfcbranch.Attributes);
			for (int n = 0; n < sfcbranch.SegmentCount; n++)
				sfcbranch.GetSegment(n).Accept(this);
		}

		public void VisitTransition(ISFCTransition sfctrans)
		{
			Process(sfctrans);
			Process(sfctrans.Attributes);
		}

		public void VisitSegment(ISFCSegment sfcsegment)
		{
			Process(sfcsegment);
			Process(sfcsegment.Attributes);
			for (int n = 0; n < sfcsegment.ElementCount; n++)
				sfcsegment.GetElement(n).Accept(this);
		}

		public void VisitStep(ISFCStep sfcstep)
		{
			Process(sfcstep);
			Process(sfcstep.Attributes);
			for (int n = 0; n < sfcstep.ActionCount; n++)
				sfcstep.GetActionAssociation(n).Accept(this);
		}

		public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
			Process(sfcaa);
			Process(sfcaa.Attributes);
		}

		public void VisitJump(ISFCJump sfcjump)
		{
			Process(sfcjump);
			Process(sfcjump.Attributes);
		}

		public void VisitMacro(ISFCMacro sfcmacro)
		{
			Process(sfcmacro);
			Process(sfcmacro.Attributes);
			sfcmacro.GetSegment().Accept(this);
		}

		#endregion
	}
	#endregion
	
	#region SFCEventProcessor
	/// <summary>
	/// Visitor that subscribes or unsubscribes the same five handlers across a subtree. Detaching
	/// removes nothing unless the handlers are the same delegates used for attaching, so a detach
	/// pass should get the instances the attach pass received.
	/// </summary>
	internal class SFCEventProcessor : ISFCElementVisitor
	{
		private SFCElementEventHandler _ehAdded;
		private SFCElementEventHandler _ehRemoved;
		private SFCItemIdChangedEventHandler _ehIdChanged;
		private SFCAttributeEventHandler _ehAttributeAdded;
		private SFCAttributeValueChangedEventHandler _ehValueChanged;
		private bool _bAttach;
		
		public SFCEventProcessor(SFCElementEventHandler ehAdded, SFCElementEventHandler ehRemoved,
			SFCItemIdChangedEventHandler ehIdChanged, SFCAttributeEventHandler ehAttributeAdded, 
			SFCAttributeValueChangedEventHandler ehValueChanged, bool bAttach)
		{
			_ehAdded = ehAdded;
			_ehRemoved = ehRemoved;
			_ehIdChanged = ehIdChanged;
			_ehAttributeAdded = ehAttributeAdded;
			_ehValueChanged = ehValueChanged;
			_bAttach = bAttach;
		}
		
		/// <summary>
		/// Container events are reached only through SFCContainer, so a container of any other
		/// implementation type causes InvalidOperationException instead of being silently skipped.
		/// Every element, container or not, gets the AttributeAdded handler.
		/// </summary>
		private void ProcessElement(ISFCElement element)
		{
			#region process element
			ISFCContainer container = element as ISFCContainer;
			SFCContainer sfccontainer = container as SFCContainer;
			if (container != null && sfccontainer == null)
				throw new System.InvalidOperationException("Container element has an invalid implementation type");
			if (sfccontainer != null)
			{
				if (_bAttach)
				{
					sfccontainer.AttachToElementAdded(_ehAdded);
					sfccontainer.AttachToElementRemoved(_ehRemoved);
				}
				else
				{
					sfccontainer.DetachFromElementAdded(_ehAdded);
					sfccontainer.DetachFromElementRemoved(_ehRemoved);
				}
			}
			if (_bAttach)
				element.AttributeAdded += _ehAttributeAdded;
			else
				element.AttributeAdded -= _ehAttributeAdded;
			#endregion
		}
		
		/// <summary>
		/// Called for elements and for attributes alike, because both raise IdChanged.
		/// </summary>
		private void ProcessItem(ISFCItem sfcitem)
		{
			if (_bAttach)
				sfcitem.IdChanged += _ehIdChanged;
			else
				sfcitem.IdChanged -= _ehIdChanged;
		}
		
		private void ProcessAttribute(ISFCAttribute attribute)
		{
			if (_bAttach)
				attribute.ValueChanged += _ehValueChanged;
			else
				attribute.ValueChanged -= _ehValueChanged;
		}
		
		/// <summary>
		/// Each attribute receives both the IdChanged and the ValueChanged handler; a null array is
		/// skipped.
		/// </summary>
		private void ProcessAttributes(ISFCAttribute[] attributes)
		{
			if (attributes != null)
				foreach (ISFCAttribute attr in attributes)
				{
					ProcessItem(attr);
					ProcessAttribute(attr);
				}
		}
		
		#region ISFCElementVisitor Member
		
		public void VisitBranch(ISFCBranch sfcbranch)
		{
			ProcessElement(sfcbranch);
			ProcessItem(sfcbranch);
			ProcessAttributes(sfcbranch.Attributes);
			
			for (int n = 0; n < sfcbranch.SegmentCount; n++)
				sfcbranch.GetSegment(n).Accept(this);
		}

		public void VisitTransition(ISFCTransition sfctrans)
		{
			ProcessElement(sfctrans);
			ProcessItem(sfctrans);
			ProcessAttributes(sfctrans.Attributes);
		}

		public void VisitSegment(ISFCSegment sfcsegment)
		{
			ProcessElement(sfcsegment);
			ProcessItem(sfcsegment);
			ProcessAttributes(sfcsegment.Attributes);
			
			for (int n = 0; n < sfcsegment.ElementCount; n++)
				sfcsegment.GetElement(n).Accept(this);
		}

		public void VisitStep(ISFCStep sfcstep)
		{
			ProcessElement(sfcstep);
			ProcessItem(sfcstep);
			ProcessAttributes(sfcstep.Attributes);
			
			for (int n = 0; n < sfcstep.ActionCount; n++)
				sfcstep.GetActionAssociation(n).Accept(this);
		}

		public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
			ProcessElement(sfcaa);
			ProcessItem(sfcaa);
			ProcessAttributes(sfcaa.Attributes);
		}

		public void VisitJump(ISFCJump sfcjump)
		{
			ProcessElement(sfcjump);
			ProcessItem(sfcjump);
			ProcessAttributes(sfcjump.Attributes);
		}

		public void VisitMacro(ISFCMacro sfcmacro)
		{
			ProcessElement(sfcmacro);
			ProcessItem(sfcmacro);
			ProcessAttributes(sfcmacro.Attributes);
			sfcmacro.GetSegment().Accept(this);
		}

		#endregion
	}
	#endregion
		
	#region SFCStepLabelCollector
	/// <summary>
	/// Visitor that records, for each step in a subtree, its identifier mapped to the given object
	/// name, into a dictionary shared with the caller.
	/// </summary>
	internal class SFCStepLabelCollector : ISFCElementVisitor
	{		
		private LDictionaryCI<string> _labels;
		private string _stObjectName;
		
		public SFCStepLabelCollector(string stObjectName, LDictionaryCI<string> labels)
		{
			_labels = labels;
			_stObjectName = stObjectName;
		}
		
		#region ISFCElementVisitor Member
		
		public void VisitBranch(ISFCBranch sfcbranch)
		{
			for (int n = 0; n < sfcbranch.SegmentCount; n++)
				sfcbranch.GetSegment(n).Accept(this);
		}

		/// <summary>
		/// Transitions, action associations and jumps cannot hold steps, so these visits do
		/// nothing.
		/// </summary>
		public void VisitTransition(ISFCTransition sfctrans)
		{
		}

		public void VisitSegment(ISFCSegment sfcsegment)
		{
			for (int n = 0; n < sfcsegment.ElementCount; n++)
				sfcsegment.GetElement(n).Accept(this);
		}

		/// <summary>
		/// The first name stored for an identifier wins: when two steps reduce to the same
		/// identifier, the later one leaves the entry unchanged instead of throwing on a duplicate
		/// key.
		/// </summary>
		public void VisitStep(ISFCStep sfcstep)
		{
			string label = Common.GetIdentifier(sfcstep.Name);
			if (!_labels.ContainsKey(label))
				_labels.Add(label, _stObjectName);
		}

		public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
		}

		public void VisitJump(ISFCJump sfcjump)
		{
		}

		/// <summary>
		/// Steps inside a macro's segment are collected too, under the same object name.
		/// </summary>
		public void VisitMacro(ISFCMacro sfcmacro)
		{
			sfcmacro.GetSegment().Accept(this);
		}

		#endregion
	}
	#endregion
}
