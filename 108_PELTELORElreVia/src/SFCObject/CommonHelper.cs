/*
 * Makes the static helpers of Common reachable through the ICommonHelper interface. Code that only
 * knows the interface can then resolve POU, action and transition sub-objects, test whether
 * actions or transitions are embedded, and collect references. Every method passes its arguments
 * unchanged to the Common method of the same name and returns its result, converted to an array in
 * one case. The class keeps no state.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using Encoding = System.Text.Encoding;

namespace PELTELOR.ElreVia.SFCObject
{
    [TypeGuid("{CDF40BA5-FDD6-40E2-A716-BFAFE13599CE}")]
    public class CommonHelper : ICommonHelper
    {
        public IMetaObjectStub GetActionSubObject(int nProjectHandle, Guid objGuid, ISFCAttribute sfcActionAttribute)
        {
            return Common.GetActionSubObject(nProjectHandle, objGuid, sfcActionAttribute);
        }

        public IMetaObjectStub GetPOUObject(ISFCImplementationObject impl)
        {
            return Common.GetPOUObject(impl);
        }

        public IMetaObjectStub GetPOUObject(int nProjectHandle, Guid objGuid)
        {
            return Common.GetPOUObject(nProjectHandle, objGuid);
        }

        public IMetaObjectStub GetSubObjectOfPOU(IMetaObjectStub mosPOU, string stChild)
        {
            return Common.GetSubObjectOfPOU(mosPOU, stChild);
        }

        public IMetaObjectStub GetTransitionSubObject(int nProjectHandle, Guid objGuid, ISFCAttribute sfcTransitionNameAttribute)
        {
            return Common.GetTransitionSubObject(nProjectHandle, objGuid, sfcTransitionNameAttribute);
        }

        public bool IsActionObjectEmbedded(IMetaObjectStub mosAction)
        {
            return Common.IsActionObjectEmbedded(mosAction);
        }

        public bool IsTransitionObjectEmbedded(IMetaObjectStub mosTransition)
        {
            return Common.IsTransitionObjectEmbedded(mosTransition);
        }

        /// <summary>
        /// ToArray produces a new array on each call, so the caller gets its own array of the
        /// collected references.
        /// </summary>
        public ISFCObjectReference[] FindActionAndTransitionReferences(int nProjectHandle, Guid objGuid, ObjectsCollectorModes collectorMode)
        {
            return Common.FindActionAndTransitionReferences(nProjectHandle, objGuid, collectorMode).ToArray();
        }

        public PELTELOR.ElreVia.TransitionObject.TransitionMonitoringType TransitionMonitoringType(IMetaObjectStub mosTransition)
        {
            return Common.TransitionMonitoringType(mosTransition);
        }
    }
}
