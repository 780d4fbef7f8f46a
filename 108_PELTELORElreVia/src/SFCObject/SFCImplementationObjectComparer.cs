/*
 * Compares two embedded SFC implementation objects for a project compare. AcceptsObjectType limits
 * it to types that implement ISFCImplementationObject, and CheckEquality handles nulls and then
 * passes the two Root elements, with all ignore flags, to a new SFCElementsComparer.
 */
using System;
using CmpFileSys = PELTELOR.ElreVia.ProjectCompare;
using CmpPrj = PELTELOR.ElreVia.ProjectCompare;
using CmpForm = PELTELOR.ElreVia.ProjectCompare;
using Core = PELTELOR.ElreVia.Core;
using CoreObjs = PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SFCObject
{
	[TypeGuid("{7F9293F3-E1F9-462c-B343-66A1802EED88}")]
	public class SFCImplementationObjectComparer : CmpPrj.IEmbeddedObjectComparer
	{
		#region IEmbeddedObjectComparer Members
		public bool AcceptsObjectType(Type embeddedObjectType)
		{
			// A null type is refused rather than passed to IsAssignableFrom.
			if (embeddedObjectType == null)
				return false;

			return typeof(ISFCImplementationObject).IsAssignableFrom(embeddedObjectType);
		}

		public bool CheckEquality(Core.Objects.IEmbeddedObject leftEmbeddedObject, Core.Objects.IEmbeddedObject rightEmbeddedObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			// check new SFC-Editor-ImplementationObjects
			ISFCImplementationObject sfcImpLeft = (ISFCImplementationObject)leftEmbeddedObject;
			// These casts throw if an object is not an ISFCImplementationObject; a null reference
			// passes through as null.
			ISFCImplementationObject sfcImpRight = (ISFCImplementationObject)rightEmbeddedObject;
			if (sfcImpLeft == null && sfcImpRight == null)
				return true;
			if (sfcImpLeft == null && sfcImpRight != null)
				return false;
			if (sfcImpLeft != null && sfcImpRight == null)
				return false;

			// The element comparer decides equality for the whole tree under each root.
			CmpFileSys.IDiffComparer sfcElementsComparer = new SFCElementsComparer();
			if (sfcElementsComparer.Equals(sfcImpLeft.Root, sfcImpRight.Root, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties) == false)
				return false;

			return true;
		}
		#endregion
	}
}
