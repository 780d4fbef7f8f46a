/*
 * Walks the elements of one SFC object as a visitor and records the actions and transitions they
 * name as ISFCObjectReference entries. Initialize must run first: it sets the project handle,
 * owner GUID, collector mode bits and embedded-only filter, and starts a new result list.
 * Segments, branches and macros only pass the visitor on to their children. Steps and transitions
 * build references, and each one is looked up as a sub-object of the owner to get its GUID and
 * embedded state. Jumps and stand-alone action associations add nothing, since a step reads its
 * own associations in VisitStep.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Collects the actions and transitions referenced by the elements of an SFC object.
	/// </summary>
	[TypeGuid("{8C271C8F-822D-4C2F-846B-AED380B57AC9}")]
	internal class SFCEmbeddedObjectsReferenceCollector : IEmbeddedObjectsReferenceCollector, ISFCElementVisitor
	{
		#region Members

		/// <summary>
		/// Stays -1 until Initialize supplies a real handle for the sub-object lookups.
		/// </summary>
		private int _nProjectHandle = -1;

		private Guid _guidObjectOwner = Guid.Empty;

		private ObjectsCollectorModes _mode;

		private bool _bEmbeddedOnly;

		/// <summary>
		/// Initialize replaces this list, so a list taken from References earlier keeps its old
		/// contents.
		/// </summary>
		private IList<ISFCObjectReference> _objReferences = new LList<ISFCObjectReference>();

		#endregion Members

		/// <summary>
		/// The references found so far.
		/// </summary>
		public IList<ISFCObjectReference> References
		{
			get { return _objReferences; }
		}

		/// <summary>
		/// Prepares the collector for visiting the elements of an SFC object.
		/// </summary>
		public void Initialize(int nProjectHandle, Guid guidOwnerObject, ObjectsCollectorModes collectorMode, bool bEmbeddedOnly)
		{
			_nProjectHandle = nProjectHandle;
			_guidObjectOwner = guidOwnerObject;
			_mode = collectorMode;
			_bEmbeddedOnly = bEmbeddedOnly;
			_objReferences = new LList<ISFCObjectReference>();
		}

		/// <summary>
		/// Returns the identifier of an action attribute, or null if there is none.
		/// </summary>
		private string GetAction(ISFCAttribute attributeAction)
		{
			// A null, empty or whitespace-only identifier counts as having no action, so no
			// reference is made for it.
			string stIdentifier = Common.GetIdentifier(attributeAction);
			if (!string.IsNullOrWhiteSpace(stIdentifier))
				return stIdentifier;

			return null;
		}

		/// <summary>
		/// Adds a reference to the action named by the given attribute of a step.
		/// </summary>
		private void Process(ISFCStep sfcStep, ISFCAttribute sfcActionAttribute, SFCReferencedObjectType refType)
		{
			string stAction = GetAction(sfcActionAttribute);
			if (stAction == null)
				return;

			SFCObjectReference reference = new SFCObjectReference();
			reference.Name = stAction;
			reference.Step = sfcStep;
			reference.Transition = null;
			reference.RefType = refType;
			reference.Attribute = sfcActionAttribute;
			reference.OwnerObjectGuid = _guidObjectOwner;

			// If no sub-object is found, ObjectGuid keeps Guid.Empty and Embedded stays false.
			IMetaObjectStub subObject = Common.GetActionSubObject(_nProjectHandle, _guidObjectOwner, sfcActionAttribute);
			if (subObject != null)
			{
				reference.ObjectGuid = subObject.ObjectGuid;
				reference.Embedded = Common.IsActionObjectEmbedded(subObject);
			}

			// When only embedded objects are wanted, references whose sub-object was missing or
			// not embedded are dropped.
			if (!_bEmbeddedOnly || reference.Embedded)
				_objReferences.Add(reference);
		}

		#region ISFCElementVisitor members

		public void VisitSegment(ISFCSegment sfcsegment)
		{
			for (int i = 0; i < sfcsegment.ElementCount; i++)
				sfcsegment.GetElement(i).Accept(this);
		}

		public void VisitTransition(ISFCTransition sfctrans)
		{
			// Each ObjectsCollectorModes bit enables one kind of reference; if the transitions bit
			// is clear, transitions are skipped completely.
			if ((_mode & ObjectsCollectorModes.COLMODE_TRANSITIONS) == 0)
				return;

			// The name is trimmed, so a name of only spaces is treated as empty and adds no
			// reference.
			string stName = sfctrans.Name.Value.Value.Trim();
			if (stName.Length == 0)
				return;

			SFCObjectReference reference = new SFCObjectReference();
			reference.Name = stName;
			reference.Step = null;
			reference.Transition = sfctrans;
			reference.RefType = SFCReferencedObjectType.Transition;
			reference.Attribute = sfctrans.Name;
			reference.OwnerObjectGuid = _guidObjectOwner;

			IMetaObjectStub subObject = Common.GetTransitionSubObject(_nProjectHandle, _guidObjectOwner, sfctrans.Name);
			if (subObject != null)
			{
				reference.ObjectGuid = subObject.ObjectGuid;
				reference.Embedded = Common.IsTransitionObjectEmbedded(subObject);
			}

			if (!_bEmbeddedOnly || reference.Embedded)
				_objReferences.Add(reference);
		}

		public void VisitStep(ISFCStep sfcStep)
		{
			// One step can add up to three references plus one per association: for example, with
			// the main-action and associated-action bits set and two named associations, it adds
			// three.
			if ((_mode & ObjectsCollectorModes.COLMODE_MAINACTIONS) != 0)
				Process(sfcStep, sfcStep.MainAction, SFCReferencedObjectType.MainAction);

			if ((_mode & ObjectsCollectorModes.COLMODE_ENTERACTIONS) != 0)
				Process(sfcStep, sfcStep.EntryAction, SFCReferencedObjectType.EntryAction);

			if ((_mode & ObjectsCollectorModes.COLMODE_EXITACTIONS) != 0)
				Process(sfcStep, sfcStep.ExitAction, SFCReferencedObjectType.ExitAction);

			if ((_mode & ObjectsCollectorModes.COLMODE_ASSOCIATEDACTIONS) != 0)
			{
				for (int i = 0; i < sfcStep.ActionCount; i++)
				{
					ISFCActionAssociation aa = sfcStep.GetActionAssociation(i);
					// The association's Name attribute identifies the action, just as MainAction
					// does for the main action.
					Process(sfcStep, aa.Name, SFCReferencedObjectType.AssociatedAction);
				}
			}
		}

		public void VisitBranch(ISFCBranch sfcbranch)
		{
			for (int i = 0; i < sfcbranch.SegmentCount; i++)
				sfcbranch.GetSegment(i).Accept(this);
		}

		/// <summary>
		/// Jumps name no action or transition, so they add nothing.
		/// </summary>
		public void VisitJump(ISFCJump sfcjump)
		{
		}

		public void VisitMacro(ISFCMacro sfcmacro)
		{
			// A macro holds a single segment, which is visited like any other segment.
			sfcmacro.GetSegment().Accept(this);
		}

		/// <summary>
		/// Left empty because VisitStep already handles each step's associations; visiting them
		/// here as well would record them twice.
		/// </summary>
		public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
		}

		#endregion ISFCElementVisitor members
	}
}
