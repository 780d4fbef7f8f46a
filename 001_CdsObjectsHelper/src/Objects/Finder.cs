/*
 * Answers lookups relative to one reference object: the application, the PLC device, tasks, GVLs,
 * DUTs, POUs, devices and application children. The reference is set once at construction, as a
 * stub, as an object reference or as nothing. Derived stubs are resolved lazily and cached in
 * private fields, and each is computed from ReferenceStub, so the first access to any of them also
 * resolves and caches the reference stub. Most lookups delegate to CodeObject.Finder helpers,
 * starting from the cached application or PLC device stub.
 */
using System;
using System.Collections.Generic;

using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Objects
{
    internal class Finder : IFinder
    {
        /// <summary>
        /// Lazy caches filled by GetField; a lookup that returns null stays uncached and runs again
        /// on the next access.
        /// </summary>
        private IDeviceIdentification plcDeviceIdentification;
        private IMetaObjectStub plcDeviceStub;
        private IMetaObjectStub applicationStub;
        private IMetaObjectStub referenceStub;

        public Finder()
        {
        }

        public Finder(IMetaObjectStub referenceStub)
        {
            // A null stub leaves ReferenceRef null, which gives the same state as the
            // parameterless constructor.
            if (referenceStub == null) return;

            ReferenceRef = CodeObject.ObjectRef.ToObjectRef(referenceStub);
            // Seeding the cache here means ReferenceStub never has to rebuild this stub from the
            // reference.
            this.referenceStub = referenceStub;
        }

        public Finder(CodeObject.ObjectRef? referenceRef)
        {
            ReferenceRef = referenceRef;
        }

        public CodeObject.ObjectRef? ReferenceRef { get; }
        /// <summary>
        /// With no reference the handle is -1: new Finder() gives ProjectHandle -1, HasProject
        /// false (the lifted comparison on a null handle is false) and IsEmpty true.
        /// </summary>
        public int ProjectHandle => (ReferenceRef?.ProjectHandle) ?? -1;
        public bool HasProject => ReferenceRef?.ProjectHandle >= 0;
        /// <summary>
        /// The short-circuit keeps ReferenceRef.Value from being read when ReferenceRef is null.
        /// </summary>
        public bool IsEmpty => !HasProject || ReferenceRef.Value.IsEmpty;
        public IMetaObjectStub ReferenceStub => GetField(
            ref referenceStub,
            () => CodeObject.Stubber.ToStub(ReferenceRef ?? default));

        public IDeviceIdentification PlcDeviceIdentification => GetField(
            ref plcDeviceIdentification, CodeObject.Finder.GetPlcDeviceIdentificationFrom);
        /// <summary>
        /// Not cached itself, so each read converts the cached PLC device stub again.
        /// </summary>
        public CodeObject.ObjectRef PlcDeviceRef => CodeObject.ObjectRef.ToObjectRef(PlcDeviceStub);
        public IMetaObjectStub PlcDeviceStub => GetField(
            ref plcDeviceStub, CodeObject.Finder.GetPlcDeviceFrom);
        public CodeObject.ObjectRef ApplicationRef => CodeObject.ObjectRef.ToObjectRef(ApplicationStub);
        public IMetaObjectStub ApplicationStub => GetField(
            ref applicationStub, CodeObject.Finder.GetApplicationFrom);

        public IMetaObjectStub GetApplicationChild(Func<IMetaObjectStub, bool> match)
        {
            return CodeObject.Finder.GetApplicationChildFrom(ApplicationStub, match);
        }

        public IMetaObjectStub GetApplicationChild<TObject>()
        {
            return CodeObject.Finder.GetApplicationChildFrom<TObject>(ApplicationStub);
        }

        public IEnumerable<IMetaObjectStub> GetApplicationChildren(Func<IMetaObjectStub, bool> match)
        {
            // Throws ArgumentNullException for a null match before the application stub is
            // resolved.
            Guard.IsNotNull(match, nameof(match));
            return CodeObject.MetaObjectStubExtension.GetChildren<IObject>(ApplicationStub, match);
        }

        public IEnumerable<IMetaObjectStub> GetApplicationChildren<TObject>()
        {
            return CodeObject.MetaObjectStubExtension.GetChildren<TObject>(ApplicationStub);
        }

        public IEnumerable<IMetaObjectStub> GetApplicationChildren()
        {
            return CodeObject.MetaObjectStubExtension.GetChildren<IObject>(ApplicationStub);
        }

        public IMetaObjectStub GetLibMan()
        {
            return CodeObject.Finder.GetLibManFrom(ApplicationStub);
        }

        public IMetaObjectStub GetTaskConfig()
        {
            return CodeObject.Finder.GetTaskConfigFrom(ApplicationStub);
        }

        public IMetaObjectStub GetTask(string taskName)
        {
            return CodeObject.Finder.GetTaskFrom(ApplicationStub, taskName);
        }

        public bool ExistsTask(string taskName)
        {
            return CodeObject.Finder.ExistsTaskFrom(ApplicationStub, taskName);
        }

        public IMetaObjectStub GetGvl(string gvlName)
        {
            return CodeObject.Finder.GetGvlFrom(ApplicationStub, gvlName);
        }

        public bool ExistsGvl(string gvlName)
        {
            return CodeObject.Finder.ExistsGvlFrom(ApplicationStub, gvlName);
        }

        public bool ExistsObject(CodeObject.ObjectRef objectRef)
            => AP.Deps.ObjectMgr.ExistsObject(objectRef.ProjectHandle, objectRef.ObjectGuid);

        public bool ExistsObject(int projectHandle, Guid objectGuid)
            => AP.Deps.ObjectMgr.ExistsObject(projectHandle, objectGuid);

        public IMetaObjectStub GetDut(string dutName)
        {
            return CodeObject.Finder.GetDutFrom(ApplicationStub, dutName);
        }

        public bool ExistsDut(string dutName)
        {
            return CodeObject.Finder.ExistsDutFrom(ApplicationStub, dutName);
        }

        public IMetaObjectStub GetPou(string pouName)
        {
            return CodeObject.Finder.GetPouFrom(ApplicationStub, pouName);
        }

        public bool ExistsPou(string pouName)
        {
            return CodeObject.Finder.ExistsPouFrom(ApplicationStub, pouName);
        }

        public IEnumerable<IMetaObjectStub> GetAllDevices()
        {
            // Device lookups start from the PLC device stub rather than the application;
            // GetAllPlcsDevices below uses no stub at all.
            return CodeObject.Finder.GetPlcDevicesFrom(PlcDeviceStub);
        }

        public IEnumerable<IMetaObjectStub> GetAllDevicesAndConnectors()
        {
            return CodeObject.Finder.GetPlcDeviceableObjectsFrom(PlcDeviceStub);
        }

        public IEnumerable<IMetaObjectStub> GetAllPlcsDevices()
        {
            return CodeObject.Finder.GetAllPlcsDevices();
        }

        public IEnumerable<IMetaObjectStub> GetPlcObjects()
        {
            return CodeObject.Finder.GetPlcObjectsFrom(PlcDeviceStub);
        }

        private TField GetField<TField>(ref TField field, Func<TField> initField)
            where TField : class
        {
            // Only a non-null result is cached; a null from initField is returned but computed
            // again next time.
            field ??= initField();
            return field;
        }

        private TField GetField<TField>(ref TField field, Func<IMetaObjectStub, TField> initField)
            where TField : class
        {
            // Binds the reference stub as the argument, so every derived lookup first resolves
            // ReferenceStub.
            return GetField(ref field, () => initField(ReferenceStub));
        }
    }
}
