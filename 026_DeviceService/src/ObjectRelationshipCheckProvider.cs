/*
 * Answers object placement checks by finding the PLC above the parent and asking the constraints
 * service whether the child's type is excluded there. A check counts as handled only when the type
 * is excluded, and it then reports unacceptable; otherwise it reports not handled.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;

namespace DeviceService
{
    [TypeGuid("{4974ff74-85e8-43ca-b7e2-c67eb503a30c}")]
    internal class ObjectRelationshipCheckProvider : IObjectRelationshipCheckProvider
    {
        public void CheckParentObjectAcceptance(int projectHandle, IObject obj, IObject parentObject, out bool handled, out bool acceptable)
        {
            // Uses the object's runtime type, with no embedded types and index -1.
            CheckParentObjectAcceptance(projectHandle, obj.GetType(), null, parentObject, -1, out handled, out acceptable);
        }

        public void CheckParentObjectAcceptance(int projectHandle, Type childObjectType, Type[] embeddedChildObjectTypes, IObject parentObject, int index, out bool handled, out bool acceptable)
        {
            // When the parent yields no stub, the project's active application is used as the
            // starting point for the PLC search.
            var parentStub = parentObject.ToStub() ?? Finder.GetActiveApplication(projectHandle);
            IDeviceIdentification plcIdentification = Finder.GetPlcDeviceIdentificationFrom(parentStub);
            bool acceptObjectRelationships;
            if (AP.Deps.DeviceConstraintsService.VerifyObjectRelationshipForPlc(plcIdentification, childObjectType, out acceptObjectRelationships))
            {
                acceptable = acceptObjectRelationships;
                handled = true;
                return;
            }
            acceptable = false;
            handled = false;
        }

        public void CheckRelationships(IObject obj, IObject parentObject, IObject[] childObjects, out bool handled, out int result)
        {
            handled = false;
            result = 0;
        }
    }
}
