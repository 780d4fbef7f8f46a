namespace CodeBase.OemCustomizations
{
    /// <summary>
    /// Represents the value of a customization.
    /// </summary>
    public interface ICustomizationValue
    {
        /// <summary>
        /// Tries to match a section/key to this CustomizationValue.
        /// </summary>
        /// <returns>True, if the CustomizationValue is for the specified section/key, otherwise False.</returns>
        bool Match(string section, string key);

        /// <summary>
        /// If the CustomizationValue has the value based on the section and key.
        /// </summary>
        /// <returns>True, if the CustomizationValue has a value, otherwise False.</returns>
        bool HasValue(string section, string key);

        /// <summary>
        /// Returns the value for this CustomizationValue.
        /// </summary>
        /// <returns>The value for this CustomizationValue.</returns>
        object GetValue(string section, string key);
    }
}
