/*
 * Declares a lookup for one device set: a target device, its bus device, CPU device and module
 * devices. Each is reachable as an object reference, as a stub through the Get…Stub methods, or as
 * a device editor. It also exposes tags, a finder, group editors and an INextoSet.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using CdsObjectsHelper.Editors;
using CdsObjectsHelper.Objects;
using CodeObject;
using System.Collections.Generic;

namespace NextoSet
{
    public interface INextoFinder
    {
        bool IsTarget { get; }

        IList<INextoTag> Tags { get; }

        IFinder Finder { get; }

        IGroupEditors Editors { get; }

        ObjectRef TargetDeviceRef { get; }
    
        ObjectRef BusDeviceRef { get; }

        ObjectRef CpuDeviceRef { get; }

        IList<ObjectRef> ModulesRefs { get; }

        INextoSet NextoSet { get; }

        IMetaObjectStub GetTargetDeviceStub();

        IMetaObjectStub GetBusDeviceStub();

        IMetaObjectStub GetCpuDeviceStub();

        IEnumerable<IMetaObjectStub> GetModulesStubs();

        IEditorDevice GetTargetDeviceEditor();

        IEditorDevice GetBusDeviceEditor();

        IEditorDevice GetCpuDeviceEditor();

        IEditorDevice GetModuleDeviceEditor(ObjectRef moduleRef);

        IEnumerable<IEditorDevice> GetModuleDeviceEditors();
    }
}
