using CodeBase.CommonInterfaces;
using MemoryConsumption;
using NextoSet;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.TargetSettings;
using MemoryConsumption.Resources;

namespace MemoryConsumption
{
    /// <summary>
    /// Interface for the dependencies.
    /// </summary>
    internal interface IDependencies
    {
        /// <summary>
        /// The enumerable memory consumption constraints.
        /// </summary>
        IEnumerable<IMemoryConsumptionConstraints> MemoryConsumptionConstraints { get; }
        /// <summary>
        /// The engine.
        /// </summary>
        IEngine2 Engine { get; }
        /// <summary>
        /// The event manager.
        /// </summary>
        IEventManager EventMgr { get; }
        /// <summary>
        /// The messsage storage.
        /// </summary>
        IMessageStorage MessageStorage { get; }
        /// <summary>
        /// Nextoset repository.
        /// </summary>
        INextoSetRepository NextoSetRepo { get; }
        /// <summary>
        /// The target settings manager.
        /// </summary>
        ITargetSettingsManager3 TargetSettingsManager { get; }
    }
}
