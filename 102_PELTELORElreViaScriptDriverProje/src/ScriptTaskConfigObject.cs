/*
 * Wraps a task configuration object so that a script can add tasks under it. create_task validates
 * the name and picks a task factory. It then checks that the factory accepts this parent and asks
 * the object manager for a unique name. Finally it creates and adds the object, notifies the
 * factory, and returns a script wrapper for the new child.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    internal class ScriptTaskConfigObject : IScriptTaskConfigObject, IScriptTaskConfigObjectMarker
    {
        private readonly IScriptObject BaseObject;

        internal ScriptTaskConfigObject(IScriptObject baseObject)
        {
            BaseObject = baseObject;
        }

        public bool is_task_configuration
        {
            get { return true; }
        }

        public IExtendedObject<IScriptObject> create_task(string name)
        {
            // A null name and an empty name are both rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            var factories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(typeof(TaskConfig.ITaskObject));

            if (factories == null || factories.Length == 0)
            {
                throw new InvalidOperationException(Resource1.NoTaskConfigObjectFactoryFoundInTheCurrentInstallation);
            }

            // Prefers the factory whose runtime type name matches
            // PELTELOR.ElreVia.TaskObject.TaskObjectFactory, ignoring case. If no factory matches,
            // the first registered one is used.
            var factory = factories.FirstOrDefault(p => p.GetType().FullName?.Equals("PELTELOR.ElreVia.TaskObject.TaskObjectFactory", StringComparison.InvariantCultureIgnoreCase) ?? false) ?? factories[0];

            // The parent is read here so that AcceptsParentObject and GetUniqueName both work with
            // its stored object and guid.
            var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(this.BaseObject.handle, this.BaseObject.guid);

            if (!factory.AcceptsParentObject(metaObject.Object))
            {
                throw new InvalidOperationException(Resource1.ParentObjectDoesNotAcceptTaskConfigObject);
            }

            var objectName = name ?? factory.ObjectBaseName ?? factory.Name ?? "Task";

            Guid AQGuid;

            // The object is added under the name returned here, which need not equal the requested
            // name.
            var acceptedName = APEnvironment.ObjectMgr.GetUniqueName(BaseObject.handle, metaObject.ObjectGuid,
                factory.Namespace, objectName, out AQGuid);

            var newObject = factory.Create();

            // A fresh guid and position -1 are passed in, and only the guid returned by AddObject
            // is used afterwards.
            var newGuid = APEnvironment.ObjectMgr.AddObject(BaseObject.handle, BaseObject.guid, Guid.NewGuid(),
                    newObject, acceptedName, -1);

            // The factory is notified only after insertion, with the parent handle and the new
            // guid.
            factory.ObjectCreated(this.BaseObject.handle, newGuid);

            return ScriptDriverProjects.Instance.CreateScriptObject(BaseObject.project, newGuid);
        }
    }
}
