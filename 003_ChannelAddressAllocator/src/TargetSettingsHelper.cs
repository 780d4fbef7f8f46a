namespace ChannelAddressAllocator
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeObject;

    /// <summary>
    /// Class used for interfacing with ELREVIA TargetSettings.
    /// </summary>
    [TypeGuid("{D67D21E1-3DFB-4275-9121-631B3096EC18}")]
    public sealed class TargetSettingsHelper : ITargetSettingsHelper
    {
        private const string InputMemorySizePath = @"memory-layout\input-size";
        private const string OutputMemorySizePath = @"memory-layout\output-size";

        /// <summary>
        /// Finds the approach address of PLC input or output memory.
        /// </summary>
        /// <param name="referenceStub">Reference stub.</param>
        /// <param name="inputMemory">Addressing in input memory.</param>
        /// <returns>PLC input or output memory approach address.</returns>
        public int GetMemoryEndAddress(IMetaObjectStub referenceStub, bool inputMemory)
        {
            var path = inputMemory ? InputMemorySizePath : OutputMemorySizePath;

            var deviceIdentification = CodeObject.Devicer.GetDeviceIdentification(
                AP.NextoSystem.GetTargetDeviceFrom(referenceStub));
            var targetSettings = AP.Deps.TargetSettingsMgr.Settings
                .GetTargetSettingsById(deviceIdentification);

            // The setting holds a memory size, so subtracting one gives the last valid byte
            // address. For example, a size of 1024 gives an end address of 1023.
            return AP.Deps.TargetSettingsProvider.GetSetting(path)
                .GetIntValue(targetSettings) - 1;
        }
    }
}
