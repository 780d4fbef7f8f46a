/*
 * Pairs a profile's internal name with its display name; both are checked by a not-null contract
 * and never change afterwards.
 */
using NetExtensions;

namespace CodeBase.Customization
{
    public class LocalizedProfile : ILocalizedProfile
    {
        public LocalizedProfile(string name, string localizedName)
        {
            Contracts.RequireArgNotNull(name, "name");
            Contracts.RequireArgNotNull(localizedName, "localizedName");

            Name = name;
            LocalizedName = localizedName;
        }

        public string Name { get; }
        public string LocalizedName { get; }

        /// <summary>
        /// Gives the display name, so formatting the profile as a string shows the localized text.
        /// </summary>
        public override string ToString()
        {
            return LocalizedName;
        }

    }
}
