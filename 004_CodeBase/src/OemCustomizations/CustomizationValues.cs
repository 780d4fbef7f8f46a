/*
 * Collects customization values in insertion order and answers lookups by section and key with the
 * first entry whose Match accepts them. The Add overloads wrap fixed values, parameterless getters
 * and value providers into CustomizationValue entries. TryGetValue then asks the found entry for
 * its value, passing the full key so that an entry with a key separator can split off the
 * complement itself.
 */
namespace CodeBase.OemCustomizations
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Diagnostics.CodeAnalysis;

    public class CustomizationValues : IEnumerable<ICustomizationValue>
    {
        public void Add(string section, string key, object value)
        {
            Add(new CustomizationValue(section, key, value));
        }

        public void Add(string section, string key, System.Func<object> getValue)
        {
            // The getter ignores section, key and complement, and it is called again on each
            // TryGetValue.
            Add(section, key, (c, s, k, kc) => getValue());
        }

        public void Add(string section, string key, ValueProvider valueProvider)
        {
            Add(new CustomizationValue(section, key, valueProvider));
        }

        public void Add(string section, string key, char keySeparator, ValueProvider valueProvider)
        {
            Add(new CustomizationValue(section, key, keySeparator, valueProvider));
        }

        public void Add(ICustomizationValue customValue)
        {
            // Duplicates are not rejected; an earlier entry that matches the same section and key
            // hides any later one.
            _customValues.Add(customValue);
        }

        public bool Contains(string section, string key)
        {
            return GetCustomizationValue(section, key) != null;
        }

        [SuppressMessage("Microsoft.Design", "CA1007:UseGenericsWhereAppropriate", Justification = "Generics are not appropriate since type is discovered dynamically.")]
        public bool TryGetValue(string section, string key, out object value)
        {
            var customValue = GetCustomizationValue(section, key);
            if (customValue != null)
            {
                value = customValue.GetValue(section, key);
                return true;
            }

            value = null;
            return false;
        }

        public IEnumerator<ICustomizationValue> GetEnumerator()
        {
            return _customValues.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private ICustomizationValue GetCustomizationValue(string section, string key)
        {
            // Linear scan in insertion order; null means no entry matched, which Contains and
            // TryGetValue treat as absent.
            return _customValues.Where(v => v.Match(section, key)).FirstOrDefault();
        }

        private readonly List<ICustomizationValue> _customValues = new List<ICustomizationValue>();
    }
}
