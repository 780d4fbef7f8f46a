// Stands in for the host framework's IObjectRelationshipCheckProvider.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	/// <summary>
	/// Lets a plug-in decide whether an object may be placed under a parent; handled false leaves the decision to others.
	/// </summary>
	public interface IObjectRelationshipCheckProvider
	{
		void CheckParentObjectAcceptance(int projectHandle, IObject obj, IObject parentObject, out bool handled, out bool acceptable);

		void CheckParentObjectAcceptance(int projectHandle, Type childObjectType, Type[] embeddedChildObjectTypes, IObject parentObject, int index, out bool handled, out bool acceptable);

		void CheckRelationships(IObject obj, IObject parentObject, IObject[] childObjects, out bool handled, out int result);
	}
}
