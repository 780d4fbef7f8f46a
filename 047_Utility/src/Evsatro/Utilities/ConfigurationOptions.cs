namespace Evsatro.Utilities
{
    /// <summary>
    /// The named configuration overrides of the product, each read from <see cref="Utility.ConfigurationOptions"/>.
    /// </summary>
    public static class ConfigurationOptions
    {
        public static BooleanConfigurationOption ShowAllDeviceAppearances { get; } = new BooleanConfigurationOption(nameof(ShowAllDeviceAppearances));

        public static BooleanConfigurationOption EnableMastertoolLog { get; } = new BooleanConfigurationOption(nameof(EnableMastertoolLog));

        public static BooleanConfigurationOption NotVerifyDuplicatedProfibusSafetyAddress { get; } = new BooleanConfigurationOption(nameof(NotVerifyDuplicatedProfibusSafetyAddress));

        public static BooleanConfigurationOption ShowAllObjectsInDevicesView { get; } = new BooleanConfigurationOption(nameof(ShowAllObjectsInDevicesView));

        public static BooleanConfigurationOption NotVerifyMmsClientDataTypes { get; } = new BooleanConfigurationOption(nameof(NotVerifyMmsClientDataTypes));

        public static BooleanConfigurationOption ShowPageIec61850ServerAdvancedSettings { get; } = new BooleanConfigurationOption(nameof(ShowPageIec61850ServerAdvancedSettings));
    }

    /// <summary>
    /// A configuration flag that is off unless set; it is read again on every use.
    /// </summary>
    public class BooleanConfigurationOption
    {
        private readonly string _optionName;

        public BooleanConfigurationOption(string optionName)
        {
            _optionName = optionName;
        }

        public bool Value => Utility.ConfigurationOptions.GetValueBoolean(_optionName);
    }
}
