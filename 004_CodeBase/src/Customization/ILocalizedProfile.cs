namespace CodeBase.Customization
{
    /// <summary>
    /// Provides localization for profiles. The <see cref="ILocalizedProfile.LocalizedName"/> returns the string localized.
    /// </summary>
    public interface ILocalizedProfile
    {
        /// <summary>
        /// Profile name..
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Profile name localized.
        /// </summary>
        string LocalizedName { get; }
    }
}
