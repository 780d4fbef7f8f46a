/*
 * The per-object service that IPreventObjectModification.CreateObjectService returns. It creates
 * and lists objects in a project by handle, finds the object for a PLC from a reference stub,
 * registers protection for an object guid, and rewrites the object's interface and implementation
 * content. The optional afterUpdate callback receives the IEditor. The second UpdateObjectFromPlc
 * overload takes an implementation object instead of text and also returns the object's guid
 * through out.
 */
using CodeObject;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace Protocols.PreventModification
{
    public interface IObjectService
    {
        Guid LegacyObjectGuid { get; }
        string ObjectName { get; }

        ObjectRef CreateLegacyObject(int projectHandle);
        IEnumerable<ObjectRef> GetObjects(int projectHandle);

        IMetaObjectStub GetStubFromPlc(IMetaObjectStub referenceStub);
        void AddPreventModification(int projectHandle, Guid objectGuid);

        void UpdateObjectFromPlc(IMetaObjectStub referenceStub, string interfaceContent,
            string implementationContent, Action<IEditor> afterUpdate = null);
        void UpdateObjectFromPlc(IMetaObjectStub referenceStub, string interfaceContent,
            PELTELOR.ElreVia.ImplementationObject.IImplementationObject implementationObject, out Guid objectGuid,
            Action<IEditor> afterUpdate = null);
    }
}
