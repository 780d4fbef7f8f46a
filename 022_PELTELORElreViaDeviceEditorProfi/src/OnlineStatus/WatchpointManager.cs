/*
 * Tracks online watches created for data elements, together with the change handler attached to
 * each, so all of them can be detached and released at once. CreateWatchpoint subscribes the
 * handler, records the pair and, when a value is already available, calls the handler once
 * straight away. RemoveWatchpoints undoes every subscription and empties the map. GetValue and
 * GetArray read a watch's current value and fall back to a default when it is not readable.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.OnlineWin;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.OnlineStatus
{
    internal class WatchpointManager
    {
        public Dictionary<IOnlineVarRef, OnlineVarRefEventHandler> OnlineRefs
        {
            get { return onlineRefs; }
        }
        private readonly Dictionary<IOnlineVarRef, OnlineVarRefEventHandler> onlineRefs = new Dictionary<IOnlineVarRef, OnlineVarRefEventHandler>();

        /// <summary>
        /// Returns null without registering anything when the element cannot be watched. For a
        /// reference already in the map, the indexer assignment replaces the stored handler rather
        /// than throwing.
        /// </summary>
        internal IOnlineVarRef CreateWatchpoint(IDataElement param, OnlineVarRefEventHandler changeHandler)
        {
            IOnlineVarRef onlineRef = CreateOnlineRef(param);
            if (onlineRef != null)
            {
                onlineRef.Changed += changeHandler;
                onlineRefs[onlineRef] = changeHandler;
                if (onlineRef.State == VarRefState.OK)
                {
                    changeHandler(onlineRef);
                }
            }
            return onlineRef;
        }

        internal void RemoveWatchpoints()
        {
            // The map is cleared only after the loop, because changing a Dictionary while
            // enumerating its keys throws.
            foreach (IOnlineVarRef varRef in onlineRefs.Keys)
            {
                varRef.Changed -= onlineRefs[varRef];
                varRef.Release();
            }
            onlineRefs.Clear();
        }

        internal T GetValue<T>(IOnlineVarRef varRef) 
        {
            // The type test is exact, so a value of a derived type also yields default(T).
            if (varRef.State == VarRefState.OK && varRef.Value.GetType() == typeof(T))
            {
                return (T)varRef.Value;
            }
            return default(T);
        }


        public T[] GetArray<T>(IOnlineVarRef varRef)
        {
            int count = 0;
            // count is still 0 whenever the last line runs, so a watch that is not OK, or whose
            // value is not an object array, yields an empty array.
            if (varRef.State == VarRefState.OK)
            {
                object[] array = varRef.Value as object[];
                if (array != null)
                {
                    count = array.Length;
                    return Array.ConvertAll(array, (o) => { return (T)o; });
                }
            }
            return new T[count];
        }



        /// <summary>
        /// A watch is created only for elements that implement IDataElement2 and report CanWatch.
        /// Anything else, including null, gives null.
        /// </summary>
        internal IOnlineVarRef CreateOnlineRef(IDataElement param)
        {
            if (param != null)
            {
                IDataElement2 de2 = param as IDataElement2;
                if (de2 != null && de2.CanWatch)
                {
                    return de2.CreateWatch();
                }
            }
            return null;
        }
    }
}
