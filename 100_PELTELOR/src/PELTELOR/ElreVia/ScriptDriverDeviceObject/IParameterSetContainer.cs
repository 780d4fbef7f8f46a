/*
 * Exposes a parameter set and a script object through get_device_object. Edits go through a
 * callback that receives a writeable copy of the set.
 */
using System;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    interface IParameterSetContainer
    {
        IParameterSet ParameterSet { get; }
        IExtendedObject<IScriptObject> get_device_object();
        void PerformWithWriteableCopy(Action<IParameterSet> action);
    }
}
