using CdsObjectsHelper.Objects;
using CommunityToolkit.Diagnostics;
using License.OccurrenceRegistry;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ProjectUpdate.Actions
{
    /// <summary>
    /// Registers a <see cref="OccurrenceActionEnum.GO_MANUAL_REQUEST_LICENSE_USAGE"/> occurrence.
    /// </summary>
    internal class RegisterUpdateOcurrence : ITargetUpdateAction
    {
        #region Fields
        private readonly IFinder finder;
        private readonly IObjectManager8 objectManager;
        private readonly IOccurrenceRegistryService occurrenceRegistryService;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="RegisterUpdateOcurrence"/> class.
        /// </summary>
        /// <param name="finder"> Instance of the <see cref="IFinder"/>.</param>
        /// <param name="objectManager">An instance of a <see cref="IObjectManager8"/>.</param>
        /// <param name="occurrenceRegistryService">An instance of a <see cref="IOccurrenceRegistryService"/>.</param>
        /// <exception cref="System.ArgumentNullException">If finder, objectManager, occurrenceRegistryService is null.</exception>
        public RegisterUpdateOcurrence(IFinder finder, IObjectManager8 objectManager, IOccurrenceRegistryService occurrenceRegistryService)
        {
            // Every dependency is checked before any field is assigned, so a failed guard never
            // leaves a partly built instance.
            Guard.IsNotNull(finder);
            Guard.IsNotNull(objectManager);
            Guard.IsNotNull(occurrenceRegistryService);
            this.finder = finder;
            this.objectManager = objectManager;
            this.occurrenceRegistryService = occurrenceRegistryService;
        }
        #endregion

        #region ITargetUpdateAction members
        /// <summary>
        /// Registers a <see cref="OccurrenceActionEnum.GO_MANUAL_REQUEST_LICENSE_USAGE"/>
        /// occurrence.
        /// </summary>
        public void Execute()
        {
            // The handle is read once and reused, so the load, the profile lookup and the save all
            // work on the same project.
            int projectHandle = finder.ProjectHandle;
            // The registry is loaded or created first, so the new occurrence is added to any
            // occurrences already recorded rather than replacing them.
            IOccurrenceRegistry occurrenceRegistry = occurrenceRegistryService.LoadOrCreate(projectHandle);
            // Only the profile name is recorded; the profile object itself is discarded.
            objectManager.GetProfile(projectHandle, out Profile _, out string profileName);
            // The occurrence records the profile name, the PLC device id and version, and the PLC
            // object guid, all read from the finder at run time.
            occurrenceRegistry.AddOccurrence(OccurrenceActionEnum.GO_MANUAL_REQUEST_LICENSE_USAGE, profileName, finder.PlcDeviceIdentification.Id, finder.PlcDeviceIdentification.Version, finder.PlcDeviceStub.ObjectGuid);
            // Without this save the added occurrence stays only in memory and is not persisted for
            // the project.
            occurrenceRegistryService.Save(projectHandle, occurrenceRegistry);
        }
        #endregion
    }
}
