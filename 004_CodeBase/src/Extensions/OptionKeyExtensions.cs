namespace CodeBase.Extensions
{
    using PELTELOR.ElreVia.Core.Options;

    /// <summary>
    /// Defines the <see cref="OptionKeyExtensions"/> class
    /// used to customize <see cref="IOptionKey"/> object.
    /// </summary>
    public static class OptionKeyExtensions
    {
        /// <summary>
        /// Open subkey by path from a given option key.
        /// </summary>
        /// <param name="optionKey">Option key.</param>
        /// <param name="subKeyNames">Subkeys names.</param>
        /// <returns>Return the desired <see cref="IOptionKey"/>.</returns>
        public static IOptionKey OpenSubKeyByPath(
            this IOptionKey optionKey,
            params string[] subKeyNames)
        {
            // A null start key gives null instead of throwing, the same result as a missing
            // subkey.
            if (optionKey is null)
            {
                return null;
            }

            IOptionKey tempOptionKey = optionKey;

            // The names are walked in order as nested levels; the first missing level stops the
            // walk and returns null.
            foreach (string subKeyName in subKeyNames)
            {
                if (tempOptionKey.HasSubKey(subKeyName))
                {
                    tempOptionKey = tempOptionKey.OpenSubKey(subKeyName);
                }
                else
                {
                    return null;
                }
            }

            // With no subkey names given, the starting key itself is returned.
            return tempOptionKey;
        }
    }
}
