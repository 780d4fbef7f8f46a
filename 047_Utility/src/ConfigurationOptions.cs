namespace Utility
{
    using System;
    using System.Globalization;
    using Microsoft.Win32;

    /// <summary>
    /// Manages the special configuration which can be overwritten by local registry.
    /// </summary>
    public static class ConfigurationOptions
    {
        /// <summary>
        /// The format fills in CompanyName, then ProductName, giving a path such as
        /// SOFTWARE\Company\Product\Configuration under HKLM.
        /// </summary>
        private const string SubKeyName = @"SOFTWARE\{0}\{1}\Configuration";

        /// <summary>
        /// Gets or sets the product name used as the configuration section name.
        /// </summary>
        public static string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the name of the company used as the configuration section name.
        /// Please note that this must be set before calling ANY methods on this class.
        /// </summary>
        public static string CompanyName { get; set; }

        /// <summary>
        /// Gets the string value of the specified option from local registry.
        /// </summary>
        /// <param name="optionName">The name of the option.</param>
        /// <param name="defaultValue">
        /// Optional default value which will be used if the specified option does not exist in local registry.
        /// </param>
        /// <returns>
        /// The value of the option from the local registry if the option exists. Otherwise, returns
        /// <paramref name="defaultValue"/>.
        /// </returns>
        public static string GetValueString(string optionName, string defaultValue)
            => GetValue(optionName, defaultValue, RegistryValueKind.String);

        /// <summary>
        /// Gets the <see cref="Boolean"/> value of the specified option from local registry.
        /// </summary>
        /// <param name="optionName">The name of the option.</param>
        /// <param name="defaultValue">
        /// Optional default value which will be used if the specified option does not exist in local registry.
        /// </param>
        /// <returns>
        /// The value of the option from the local registry if the option exists. Otherwise, returns
        /// <paramref name="defaultValue"/>.
        /// </returns>
        public static bool GetValueBoolean(string optionName, bool defaultValue = false)
            => GetValue(optionName, defaultValue == false ? 0 : 1, RegistryValueKind.DWord) != 0;

        private static T GetValue<T>(string optionName, T defaultValue, RegistryValueKind valueKind)
        {
            // CompanyName and ProductName are read on every call, so they must be set before the
            // first lookup; if they are null, the segments are empty and the key is usually not
            // found.
            var subKeyName = string.Format(CultureInfo.InvariantCulture, SubKeyName, CompanyName, ProductName);
            using (var key = Registry.LocalMachine.OpenSubKey(subKeyName))
            {
                if (key != null)
                {
                    var value = key.GetValue(optionName);
                    // A value whose registry kind differs from the requested kind is ignored and
                    // the default is returned, which keeps the cast to T from failing. For
                    // example, a flag stored as a string falls back to the default.
                    if (value != null && key.GetValueKind(optionName) == valueKind)
                    {
                        return (T)value;
                    }
                }

                return defaultValue;
            }
        }
    }
}
