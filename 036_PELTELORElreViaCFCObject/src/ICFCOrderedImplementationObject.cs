using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>
    /// Provides an interface enabling upon necessity the retrieval of an CFCImplementationObject ordered by data flow.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCOrderedImplementationObject
    {
        /// <summary>
        /// Provides reference to the ImplementationObject ordered by data flow.
        /// </summary>
        ICFCImplementationObject OrderedImplementationObject { get; }

        /// <summary>
        /// Indicates if there are items with a wrong execution order. If there are no items null is returned.
        /// </summary>
        Nullable<Boolean> HasExecutionOrderAnomalies { get; }

        /// <summary>
        /// Indicates if an order by data flow operation is running within a dedicated thread.
        /// </summary>
        Boolean IsDuringAsyncronousOrderByDataFlow { get; }

        /// <summary>
        /// Starts the order by data flow process.
        /// </summary>
        void OrderByDataFlow();           

        /// <summary>
        /// Provides an event indicating if order by data flow process has finished.
        /// </summary>
        event EventHandler<EventArgs> AsyncLanguageModelGenerationFinished;
    }
}
