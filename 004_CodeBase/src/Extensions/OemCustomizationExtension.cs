namespace CodeBase.Extensions
{
    using PELTELOR.ElreVia.Core;

    /// <summary>
    /// Defines the <see cref="OemCustomizationExtension"/> class used to customize standard ELREVIA OEMCustomization object.
    /// </summary>
    public static class OemCustomizationExtension
    {
        /// <summary>
        /// Gets a boolean value from the OEM customization for an expected key.
        /// </summary>
        /// <param name="oemCustomization">
        /// The OEM customization structure to read from.
        /// </param>
        /// <param name="section">
        /// The section where the key will be found.
        /// </param>
        /// <param name="key">
        /// The key expected.
        /// </param>
        /// <param name="defaultValue">
        /// The boolean value to return if did not found the key.
        /// </param>
        /// <returns>
        /// The boolean value for the given key, returns the default value if did not find the value.
        /// </returns>
        public static bool GetBoolValue(
            this IOEMCustomization oemCustomization,
            string section,
            string key,
            bool defaultValue)
        {
            // The default is returned both when the key is missing and when its stored value is
            // not a bool.
            if (oemCustomization.HasValue(section, key))
            {
                object value = oemCustomization.GetValue(section, key);
                if (value is bool)
                {
                    // No conversion is attempted, so a string such as "true" still falls back to
                    // the default.
                    return (bool)value;
                }
            }

            return defaultValue;
        }
    }
}
