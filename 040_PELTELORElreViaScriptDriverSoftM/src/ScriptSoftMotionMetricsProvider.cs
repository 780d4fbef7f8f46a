/*
 * Lets scripts request metrics for an application object. The provider checks that the object
 * really is an application before it builds a metrics snapshot for it.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorSoftMotion;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using System;

namespace PELTELOR.ElreVia.ScriptDriverSoftMotion
{
    public interface IScriptSoftMotionMetricsProvider
    {
        IScriptSoftMotionMetrics get_metrics_for_application(IExtendedObject<IScriptObject> application);
    }

    internal class ScriptSoftMotionMetricsProvider : IScriptSoftMotionMetricsProvider
    {
        private IScriptExecutor _executor;

        public ScriptSoftMotionMetricsProvider(IScriptExecutor executor)
        {
            _executor = executor;
        }
        public IScriptSoftMotionMetrics get_metrics_for_application(IExtendedObject<IScriptObject> application)
        {
            // The cast means the base object must be a script tree object; its handle and guid
            // locate the meta object stub.
            var metaTypeStub = APEnvironment.ObjectMgr.GetMetaObjectStub(((IScriptTreeObject)application.BaseObject).handle, application.BaseObject.guid);
            // Any object whose type is not an application is rejected with an ArgumentException.
            if (!typeof(IApplicationObject).IsAssignableFrom(metaTypeStub.ObjectType))
            {
                throw new ArgumentException("Provided object is no application", "application");
            }

            return new ScriptSoftMotionMetrics(_executor, application.BaseObject.guid);
        }
    }



}
