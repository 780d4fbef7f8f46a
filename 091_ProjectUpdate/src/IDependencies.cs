/*
 * Gathers, as read-only properties, the services the project update code relies on: the engine and
 * online manager, the device, service and NextoSet repositories, storage format, redundancy and
 * Mastertool helpers, and the target update information provider, filter and constraints.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using DependencyInjection;
using NextoSet;
using NextoSystem;
using Evsatro.DiagramEditor;
using Evsatro.DiagramEditor.Services.Mastertool.Versions;
using Evsatro.DiagramEditor.Wizard.TargetProfile.Services;

namespace ProjectUpdate
{
    internal interface IDependencies
    {
        IDeviceFilterFactory DeviceFilterFactory { get; }
        IDeviceRepository DeviceRepository { get; }
        IEngine3 Engine { get; }
        IWinFormWrapper FrameForm { get; }
        IGetMastertoolStageFromFile GetMastertoolStageFromFile { get; }
        IGetTargetProfileNameFrom GetTargetProfileNameFrom { get; }
        INextoSetRepository NextoSetRepo { get; }
        IOnlineManager8 OnlineMgr { get; }
        IRedundancyHelper RedundancyHelper { get; }
        IServiceRepository ServiceRepository { get; }
        IStorageFormat StorageFormat { get; }
        ITargetUpdateInformationProvider TargetUpdateInformationProvider { get; }
        ITargetUpdateFilter TargetUpdateFilter { get; }
        /// <summary>
        /// Unlike the other members, this yields a sequence, so any number of constraints,
        /// including none, can be supplied.
        /// </summary>
        IEnumerable<ITargetUpdateConstraints> TargetUpdateConstraints { get; }
    }
}
