namespace CodeBase.OemCustomizations
{
    /// <summary>
    /// Represents a method that will provide the value for the current ICustomizationValue.
    /// </summary>
    /// <param name="customValue">The ICustomizationValue that is parsing and will use the return value.</param>
    /// <param name="section">The section asked for the CustomizationValue.</param>
    /// <param name="key">The key asked for the CustomizationValue.</param>
    /// <param name="keyComplement">Any complement for key that is used.</param>
    /// <returns></returns>
    public delegate object ValueProvider(ICustomizationValue customValue, string section, string key, string keyComplement);
}
