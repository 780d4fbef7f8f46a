/*
 * Describes lookups relative to one reference object. Properties expose that reference, its
 * project handle, and the PLC device and application found for it. Methods search the
 * application's children, the task configuration, tasks, GVLs, DUTs, POUs and devices. Named
 * lookups come as Get and Exists pairs, and child searches take either a predicate over stubs or a
 * type argument.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Objects
{
    /// <summary>
    /// Finds the objects of the project that a reference object belongs to.
    /// </summary>
    public interface IFinder
    {
        /// <summary>
        /// This is the only nullable ObjectRef here; PlcDeviceRef and ApplicationRef are plain
        /// values.
        /// </summary>
        CodeObject.ObjectRef? ReferenceRef { get; }
        int ProjectHandle { get; }
        bool HasProject { get; }
        bool IsEmpty { get; }
        IMetaObjectStub ReferenceStub { get; }
        IDeviceIdentification PlcDeviceIdentification { get; }
        CodeObject.ObjectRef PlcDeviceRef { get; }
        IMetaObjectStub PlcDeviceStub { get; }
        CodeObject.ObjectRef ApplicationRef { get; }
        IMetaObjectStub ApplicationStub { get; }
        IMetaObjectStub GetApplicationChild(Func<IMetaObjectStub, bool> match);
        IMetaObjectStub GetApplicationChild<TObject>();
        IEnumerable<IMetaObjectStub> GetApplicationChildren(Func<IMetaObjectStub, bool> match);
        IEnumerable<IMetaObjectStub> GetApplicationChildren<TObject>();
        IEnumerable<IMetaObjectStub> GetApplicationChildren();
        IMetaObjectStub GetLibMan();
        IMetaObjectStub GetTaskConfig();
        IMetaObjectStub GetTask(string taskName);
        bool ExistsTask(string taskName);
        IMetaObjectStub GetGvl(string gvlName);
        bool ExistsGvl(string gvlName);
        bool ExistsObject(CodeObject.ObjectRef objectRef);
        /// <summary>
        /// Takes the two parts of an ObjectRef as separate arguments instead of one reference.
        /// </summary>
        bool ExistsObject(int projectHandle, Guid objectGuid);
        IMetaObjectStub GetDut(string dutName);
        bool ExistsDut(string dutName);
        IMetaObjectStub GetPou(string pouName);
        bool ExistsPou(string pouName);
        IEnumerable<IMetaObjectStub> GetAllDevices();
        IEnumerable<IMetaObjectStub> GetAllDevicesAndConnectors();
        IEnumerable<IMetaObjectStub> GetAllPlcsDevices();
        IEnumerable<IMetaObjectStub> GetPlcObjects();
    }
}
