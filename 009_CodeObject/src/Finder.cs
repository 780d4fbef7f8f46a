/*
 * Finds related objects in the project tree from any object stub. Searches climb from the stub
 * through its ancestors to the owning PLC device or application, then step down to a child chosen
 * by type or by name, such as a task configuration, task, GVL, DUT or POU. A missing step ends the
 * search with null through explicit checks and ?. rather than an exception. Project helpers
 * resolve a project handle and its active application through the engine and Stubber.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace CodeObject {
    [Obsolete("Static class is an incorrect approach for this case. Use 'IFinder' or 'IFinderFactory'.")]
    public static class Finder {
        public static IDeviceIdentification GetPlcDeviceIdentificationFrom(this IMetaObjectStub referenceStub) {
            return Devicer.GetDeviceIdentification(Finder.GetPlcDeviceFrom(referenceStub));
        }
        /// <summary>
        /// Walks ancestors starting with the stub itself, since IncludeStart is set, and returns
        /// the first one Devicer reports as a PLC device. FirstOrDefault gives null when none
        /// matches, and a PLC device stub returns itself.
        /// </summary>
        public static IMetaObjectStub GetPlcDeviceFrom(this IMetaObjectStub referenceStub) {
            return (from stub in referenceStub.GetAncestors(ParentOptions.IncludeStart|ParentOptions.UsePlc)
                    where Devicer.IsPlcDevice(stub)
                    select stub).FirstOrDefault();
        }

        /// <summary>
        /// Stops at the first of three landmarks in ancestor order: an application is returned as
        /// it is, a PLC logic object gives its application child, and a PLC device steps down
        /// through its PLC logic child. For a POU inside an application, the walk meets the
        /// application first and returns it. A device without a PLC logic child yields null through
        /// ?.
        /// </summary>
        public static IMetaObjectStub GetApplicationFrom(IMetaObjectStub referenceStub) {
            foreach(IMetaObjectStub stub in referenceStub.GetAncestors(ParentOptions.IncludeStart|ParentOptions.UsePlc)) {
                if (stub.IsType<IApplicationObject>()) {
                    return stub;
                }
                if (stub.IsType<IPlcLogicObject>()) {
                    return stub.GetChild<IApplicationObject>();
                }
                if (Devicer.IsPlcDevice(stub)) {
                    return stub.GetChild<IPlcLogicObject>()?.GetChild<IApplicationObject>();
                }
            }
            return null;
        }
        public static IMetaObjectStub GetApplicationChildFrom(IMetaObjectStub referenceStub, Func<IMetaObjectStub,bool> match) {

            if (referenceStub == null) { return null; }
            // A stub that already passes match and sits directly under an application is its own
            // answer, so no search is needed.
            if (match(referenceStub) && referenceStub.GetParent().IsType<IApplicationObject>()) {
                 return referenceStub;
            }
            // Returns null when no application is found on the path, since the result of
            // GetApplicationFrom is checked for null before use.
            return Finder.GetApplicationFrom(referenceStub)?.GetChild(match);
        }

        public static IMetaObjectStub GetApplicationChildFrom<TObject>(IMetaObjectStub referenceStub) {
            return Finder.GetApplicationChildFrom(referenceStub, _ => _.IsType<TObject>());
        }

        public static IMetaObjectStub GetLibManFrom(IMetaObjectStub referenceStub) {
            return Finder.GetApplicationChildFrom<ILibManObject>(referenceStub);
        }

        public static IMetaObjectStub GetTaskConfigFrom(IMetaObjectStub referenceStub) {
            return Finder.GetApplicationChildFrom<ITaskConfigObject>(referenceStub);
        }
        /// <summary>
        /// Resolves in at most two steps. A task with that name returns itself, and a task
        /// configuration returns its named task. Any other stub first finds the task configuration
        /// under its application and recurses once. That call gets either null, which returns null,
        /// or a task configuration, which the second branch handles, so recursion goes no deeper.
        /// </summary>
        public static IMetaObjectStub GetTaskFrom(IMetaObjectStub referenceStub, string taskName) {
            if(referenceStub == null) { return null; }
            if (referenceStub.HasName<ITaskObject>(taskName)) {
                return referenceStub;
            }
            if(referenceStub.IsType<ITaskConfigObject>()) {
                return referenceStub.GetChild<ITaskObject>(taskName);
            }
            return Finder.GetTaskFrom(Finder.GetTaskConfigFrom(referenceStub), taskName);
        }

        public static bool ExistsTaskFrom(IMetaObjectStub referenceStub, string taskName) {
            return Finder.GetTaskFrom(referenceStub, taskName) != null;
        }

        /// <summary>
        /// The GVL, DUT and POU lookups follow one pattern: the predicate requires both the object
        /// type and the given name. Each Exists* companion only tests the lookup for null.
        /// </summary>
        public static IMetaObjectStub GetGvlFrom(IMetaObjectStub referenceStub, string gvlName) {
            return Finder.GetApplicationChildFrom(referenceStub, stub => stub.HasName<IGVLObject>(gvlName));
        }

        public static bool ExistsGvlFrom(IMetaObjectStub referenceStub, string gvlName) {
            return Finder.GetGvlFrom(referenceStub, gvlName) != null;
        }

        public static IMetaObjectStub GetDutFrom(IMetaObjectStub referenceStub, string dutName) {
            return Finder.GetApplicationChildFrom(referenceStub, stub => stub.HasName<IDUTObject>(dutName));
        }

        public static bool ExistsDutFrom(IMetaObjectStub referenceStub, string dutName) {
            return Finder.GetDutFrom(referenceStub, dutName) != null;
        }

        public static IMetaObjectStub GetPouFrom(this IMetaObjectStub referenceStub, string pouName) {
            return Finder.GetApplicationChildFrom(referenceStub, stub => stub.HasName<IPOUObject>(pouName));
        }

        public static bool ExistsPouFrom(IMetaObjectStub referenceStub, string pouName) {
            return Finder.GetPouFrom(referenceStub, pouName) != null;
        }

        public static IEnumerable<IMetaObjectStub> GetAllPlcsDevices() {
            return AP.PlcDeviceCache.GetStubs();
        }
        /// <summary>
        /// Keeps only the device stubs that lie below the PLC device owning the reference stub.
        /// </summary>
        public static IEnumerable<IMetaObjectStub> GetPlcDevicesFrom(IMetaObjectStub referenceStub) {
            return Devicer.GetDeviceStubs().WhereAreDescendantsOf(Finder.GetPlcDeviceFrom(referenceStub));
        }
        /// <summary>
        /// The walk includes the PLC device itself because IncludeStart is set, and keeps device
        /// objects and explicit connectors.
        /// </summary>
        public static IEnumerable<IMetaObjectStub> GetPlcDeviceableObjectsFrom(this IMetaObjectStub referenceStub) {
            return Finder.GetPlcDeviceFrom(referenceStub)
                .GetDescendants(stub => stub.IsAnyTypes<IDeviceObject,IExplicitConnector>(), ParentOptions.IncludeStart|ParentOptions.UsePlc);
        }
        public static IEnumerable<IMetaObjectStub> GetPlcObjectsFrom(IMetaObjectStub referenceStub) {
            return Finder.GetPlcDeviceFrom(referenceStub).GetDescendants(ParentOptions.IncludeStart|ParentOptions.UsePlc);
        }

        public static IProject GetProject(int projectHandle) {
            return AP.Deps.Engine.Projects.GetProjectByHandle(projectHandle);
        }
        public static IProject GetProject(IMetaObjectStub stub) {
            return (stub == null)
                ? null
                : Finder.GetProject(stub.ProjectHandle);
        }
        /// <summary>
        /// Goes from handle to project, then to the active application GUID, then to a stub. A
        /// missing project stops at null, and Stubber.ToStub turns an empty or unknown GUID into
        /// null.
        /// </summary>
        public static IMetaObjectStub GetActiveApplication(int projectHandle) {
            return Finder.GetActiveApplication(Finder.GetProject(projectHandle));
        }
        public static IMetaObjectStub GetActiveApplication(IProject project) {
            return (project == null)
                ? null
                : Stubber.ToStub(project, project.ActiveApplication);
        }
        /// <summary>
        /// Depends on the primary project, so this returns null when AP.PrimaryProject is null.
        /// </summary>
        public static IMetaObjectStub GetActiveApplication() {
            return Finder.GetActiveApplication(AP.PrimaryProject);
        }
    }
}
