/*
 * Builds script-engine extensions for script objects and script projects. For a script object, it
 * reads the metadata stub to learn the underlying object type. It then yields a device wrapper or
 * the no-device marker, followed by an explicit-connector wrapper or the no-connector marker. A
 * script project gets a project device extension. ExtendableTypes lists the two base types this
 * code checks for.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    [TypeGuid("{28B013DB-4FD1-4703-AE15-58A16C544346}")]
    public class DeviceObjectExtender : IObjectExtender
    {
        public IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject) where T : IBaseObject<T>
        {
            IScriptObject scriptObject = extendedObject.BaseObject as IScriptObject;
            if (scriptObject != null)
            {
                // The direct cast requires the script object to be an IScriptTreeObject. Its
                // handle and guid together locate the metadata stub.
                var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(((IScriptTreeObject)scriptObject).handle, scriptObject.guid);
                // One result is yielded either way, so every script object gets a device-marker
                // extension. Non-devices share a stateless marker whose is_device is false.
                if (typeof(IDeviceObject4).IsAssignableFrom(mos.ObjectType))
                    yield return new ScriptDeviceObject(scriptObject);
                else
                    yield return NoDeviceObject.SINGLETON;

                // This check is independent of the device check. An object can therefore get both
                // a device wrapper and a connector wrapper.
                if (typeof(IExplicitConnector).IsAssignableFrom(mos.ObjectType))
                    yield return new ScriptExplicitConnectorObjects(scriptObject);
                else
                    yield return NoExplicitConnectorObject.SINGLETON;
            }

            var projectdevice = extendedObject.BaseObject as IScriptProject;
            if (projectdevice != null)
            {
                yield return new ScriptProjectDeviceExtension(projectdevice);
            }
        }

        public IEnumerable<Type> ExtendableTypes
        {
            get
            {
                yield return typeof(IScriptObject);
                yield return typeof(IScriptProject);
            }
        }
    }

    internal class NoDeviceObject : IScriptDeviceObjectMarker
    {
        internal static readonly NoDeviceObject SINGLETON = new NoDeviceObject();
        public bool is_device { get { return false; } }
    }

    internal class NoExplicitConnectorObject : IScriptExplicitConnectorObjectMarker
    {
        internal static readonly NoExplicitConnectorObject SINGLETON = new NoExplicitConnectorObject();
        public bool is_explicit_connector { get { return false; } }
    }
}
