/*
 * Defines a service that is initialized with an implementation and selected page ids, then returns
 * an implementation ordered by data flow from that state. It can also compare two execution orders
 * and report whether an element lies within a feedback loop.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCObject
{
    [ReleasedInterface]
    public interface ICFCOrderByDataFlowService
    {
        void Initialize(ICFCImplementationObject implementationObject, long[] selectedPageIds);
        ICFCImplementationObject OrderByDataFlow();
        bool ExecutionOrdersAreEqual(ICFCImplementationObject firstImplementation, ICFCImplementationObject secondImplementation);
        bool IsWithinFeedback(ICFCElement element, out IEnumerable<long> feedbackAffectedItems); 

    }
}
