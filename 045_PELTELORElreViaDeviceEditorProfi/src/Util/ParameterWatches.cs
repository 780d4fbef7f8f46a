using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibusSlave.Util
{
    /// <summary>
    /// Online watches on parameters of a connector. Each value read from the device is handed to
    /// the setter given for its parameter; all watches are released together.
    /// </summary>
    internal class ParameterWatches
    {
        private readonly Dictionary<IOnlineVarRef, OnlineVarRefEventHandler> onlineRefs = new Dictionary<IOnlineVarRef, OnlineVarRefEventHandler>();

        /// <summary>
        /// A parameter that is missing or cannot be watched is skipped. A value already read is
        /// handed on at once, as a watch raises Changed only on the next change.
        /// </summary>
        internal void Watch(IConnector con, long parameterId, Action<object> setValue)
        {
            IDataElement2 dataElement = con.HostParameterSet.GetParameter(parameterId) as IDataElement2;
            if (dataElement == null || !dataElement.CanWatch)
                return;
            IOnlineVarRef onlineRef = dataElement.CreateWatch();
            if (onlineRef == null)
                return;
            OnlineVarRefEventHandler handler = varRef =>
            {
                if (varRef.State == VarRefState.OK && varRef.Value != null)
                    setValue(varRef.Value);
            };
            onlineRef.Changed += handler;
            onlineRefs[onlineRef] = handler;
            handler(onlineRef);
        }

        internal void RemoveAll()
        {
            foreach (KeyValuePair<IOnlineVarRef, OnlineVarRefEventHandler> onlineRef in onlineRefs)
            {
                onlineRef.Key.Changed -= onlineRef.Value;
                onlineRef.Key.Release();
            }
            onlineRefs.Clear();
        }
    }
}
