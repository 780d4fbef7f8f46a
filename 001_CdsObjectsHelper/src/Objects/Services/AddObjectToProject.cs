/*
 * Inserts an already created object into the project tree and notifies its factory. Execute finds
 * the parent node, picks a unique name from the given or factory base name and adds a node with a
 * fresh GUID. Unless AddOptions.Silent is set, it then calls the factory's ObjectCreated with the
 * new node's handle and GUID. The node is added first, so the factory sees an object already in
 * the project.
 */
using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace CdsObjectsHelper.Objects.Services
{
    [TypeGuid("{C2168045-41A7-4536-B581-56D09F7262E3}")]
    internal class AddObjectToProject : IAddObjectToProject
    {
        private readonly IGetUniqueObjectName getUniqueObjectName;
        private readonly IObjectManager8 objectMgr;
        private readonly Devices.IDevicer devicer;

        public AddObjectToProject()
            : this(AP.Deps.GetUniqueObjectName, AP.Deps.ObjectMgr, AP.Deps.Devicer)
        {
        }

        public AddObjectToProject(
            IGetUniqueObjectName getUniqueObjectName,
            IObjectManager8 objectMgr,
            Devices.IDevicer devicer)
        {
            Guard.IsNotNull(getUniqueObjectName, nameof(getUniqueObjectName));
            Guard.IsNotNull(objectMgr, nameof(objectMgr));
            Guard.IsNotNull(devicer, nameof(devicer));

            this.getUniqueObjectName = getUniqueObjectName;
            this.objectMgr = objectMgr;
            this.devicer = devicer;
        }

        public CodeObject.ObjectRef Execute(
            CodeObject.ObjectRef parentRef,
            string baseName,
            IObjectFactory objectFactory,
            IObject newObject,
            AddOptions options,
            params string[] arguments)
        {
            Guard.IsNotNull(objectFactory, nameof(objectFactory));
            Guard.IsNotNull(newObject, nameof(newObject));
            // An explicit null arguments array throws here, before the project is touched.
            Guard.IsNotNull(arguments, nameof(arguments));

            var projectStructure = objectMgr.GetProjectStructure(parentRef.ProjectHandle);
            var parentNode = projectStructure.FindNode(parentRef.ObjectGuid, true);

            // Null, empty or whitespace names fall back to the factory's ObjectBaseName before the
            // uniqueness step.
            if (string.IsNullOrWhiteSpace(baseName))
            {
                baseName = objectFactory.ObjectBaseName;
            }

            // The name is resolved against the parent and the factory namespace, and the returned
            // name, not baseName, is what the node receives.
            var objectName = getUniqueObjectName.Execute(parentRef, objectFactory.Namespace, baseName);
            var newNode = CreateObjectNode(parentNode, newObject, objectName, projectStructure);

            InitializeObject(objectFactory, newNode, options, arguments);

            return new CodeObject.ObjectRef(newNode.ProjectHandle, newNode.ObjectGuid);
        }

        public CodeObject.ObjectRef Execute(
            CodeObject.ObjectRef parentRef,
            string baseName,
            IObjectFactory objectFactory,
            IObject newObject,
            params string[] arguments)
        {
            return Execute(parentRef, baseName, objectFactory, newObject, AddOptions.None, arguments);
        }

        private IPSNode CreateObjectNode(
            IPSNode parentNode,
            IObject newObject,
            string objectName,
            IProjectStructure projectStructure)
        {
            if (parentNode != null)
            {
                // Each new node gets a freshly generated GUID, which is also the GUID in the
                // returned reference.
                return parentNode.AddNode(System.Guid.NewGuid(), newObject, objectName, -1);
            }

            // Without a parent node, only a PLC device object may be added, and it goes to the top
            // level of the project structure.
            if (newObject is IDeviceObject deviceObject && devicer.IsPlcDevice(deviceObject))
            {
                return projectStructure.AddNode(System.Guid.NewGuid(), newObject, objectName);
            }

            // Any other object with no parent node throws ArgumentException, and nothing has been
            // added at that point.
            throw new System.ArgumentException("Parent node was not found in project.");
        }

        private void InitializeObject(
            IObjectFactory objectFactory,
            IPSNode objectNode,
            AddOptions options,
            string[] arguments)
        {
            // Silent adds the node but skips the factory callback.
            if (options.HasFlag(AddOptions.Silent)) return;

            var projectHandle = objectNode.ProjectHandle;
            var objectID = objectNode.ObjectGuid;

            // Factories implementing IObjectFactory2 also receive the creation arguments; the
            // others get only the handle and GUID.
            if (objectFactory is IObjectFactory2 objectFactory2)
            {
                objectFactory2.ObjectCreated(projectHandle, objectID, arguments);
                return;
            }

            objectFactory.ObjectCreated(projectHandle, objectID);
        }
    }
}
