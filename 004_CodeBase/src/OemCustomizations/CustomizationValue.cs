namespace CodeBase.OemCustomizations
{
    using System;

    /// <summary>
    /// A customization entry matched by section and key, either exactly or by a key prefix ending
    /// in a separator, with the rest of the key passed to the value provider as the complement.
    /// </summary>
    public class CustomizationValue : ICustomizationValue
    {
        /// <summary>
        /// Ordinal string comparer.
        /// </summary>
        private static readonly StringComparer StrCmp = StringComparer.Ordinal;

        private readonly ValueProvider _getValue;

        /// <summary>
        /// The message name followed by the separator, if any.
        /// </summary>
        private readonly string _keyWithSeparator;

        /// <summary>
        /// The fixed value.
        /// </summary>
        private readonly object _value;

        public CustomizationValue(string section, string key, object value)
        {
            Section = section;
            Key = key;
            _value = value;
            // Without a separator the key itself is the prefix to match; the separator constructor
            // replaces this.
            _keyWithSeparator = key;
            // The fixed-value form ignores its arguments and always returns the value given here.
            _getValue = (v, s, name, complement) => value;
        }

        public CustomizationValue(string section, string key, ValueProvider valueProvider)
            : this(section, key, default(object))
        {
            _getValue = valueProvider;
        }

        public CustomizationValue(string section, string key, char keySeparator, ValueProvider valueProvider)
            : this(section, key, valueProvider)
        {
            KeySeparator = keySeparator;
            _keyWithSeparator = key + keySeparator;
        }

        /// <summary>
        /// Gets the section name.
        /// </summary>
        public string Section { get; private set; }

        /// <summary>
        /// Gets the message name. For keys with complement it is not unique.
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// Gets the separator character between the message name and the message complement.
        /// </summary>
        public char KeySeparator { get; private set; }

        public bool Match(string section, string key)
        {
            if (KeySeparator == default(char))
            {
                return StrCmp.Equals(Section, section) && StrCmp.Equals(Key, key);
            }

            // With section "S", key "Err" and separator ':', the key "Err:12" matches because its
            // first four characters equal "Err:".
            return StrCmp.Equals(Section, section) && StrCmp.Equals(_keyWithSeparator, GetKeyWithoutComplement(key));
        }

        public virtual bool HasValue(string section, string key)
        {
            return Match(section, key);
        }

        public virtual object GetValue(string section, string key)
        {
            var complement = GetKeyComplement(key);
            return _getValue(this, section, key, complement);
        }

        private string GetKeyComplement(string key)
        {
            // Math.Min keeps Substring in range for keys shorter than the prefix; they get an
            // empty complement. Example: "Err:12" yields "12".
            return KeySeparator != default(char) ? key.Substring(Math.Min(key.Length, _keyWithSeparator.Length)) : string.Empty;
        }

        private string GetKeyWithoutComplement(string key)
        {
            return KeySeparator != default(char) ? key.Substring(0, Math.Min(key.Length, _keyWithSeparator.Length)) : key;
        }
    }
}
