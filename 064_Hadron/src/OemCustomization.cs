using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using CodeBase.OemCustomizations;
using Hadron.Iec61850;

namespace Hadron
{
    /// <summary>
    /// The TypeGuid identifies this provider to the platform and must stay stable.
    /// </summary>
    [TypeGuid("2B9A836D-C5DA-4926-BA1D-19E4BB8BE334")]
    public class OemCustomization : IOEMCustomizationProvider
    {
        private readonly CodeBase.OemCustomizations.CustomizationValues _customizationValues;

        public OemCustomization()
        {
            // Section "IEC61850" and key "Customization" are the only pair this provider answers.
            // Every other pair returns null from GetValue and false from HasValue.
            _customizationValues = new CodeBase.OemCustomizations.CustomizationValues
            {
                { "IEC61850", "Customization", new IEC61850Customization() },
            };
        }

        /// <summary>
        /// Gets the value associated with the specified section and key.
        /// </summary>
        /// <param name="stSection">The section from which retrieve the value.</param>
        /// <param name="stKey">The key from which retrieve the value.</param>
        /// <returns>The value associated with the specified section and key, if the value is found; otherwise, null.</returns>
        public object GetValue(string stSection, string stKey)
        {
            if (_customizationValues.TryGetValue(stSection, stKey, out var value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Determines whether the specified section and key contains a specific key.
        /// </summary>
        /// <param name="stSection">The section in which search for the key.</param>
        /// <param name="stKey">The key to search.</param>
        /// <returns>true if the specified section and key contains a specific key; otherwise, false.</returns>
        public bool HasValue(string stSection, string stKey)
        {
            if (_customizationValues.Contains(stSection, stKey))
            {
                return true;
            }

            return false;
        }
    }
}
