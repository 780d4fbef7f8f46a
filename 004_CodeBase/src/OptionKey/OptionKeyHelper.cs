/*
 * Opens or creates option keys under the user root of the option storage, and reads boolean
 * options with true as the default.
 */
namespace CodeBase.OptionKey
{
    using PELTELOR.ElreVia.Core.Options;

    public static class OptionKeyHelper
    {
        public static IOptionKey GetKey(string guidKey)
        {
            IOptionKey rootKey = AP.Deps.OptionStorage.GetRootKey(OptionRoot.User);
            // A missing sub key is created rather than reported.
            if (!rootKey.HasSubKey(guidKey))
            {
                return rootKey.CreateSubKey(guidKey);
            }

            return rootKey.OpenSubKey(guidKey);
        }

        public static bool GetOptionEditorValue(IOptionKey optionkey, string keyName, string subKey)
        {
            if (optionkey.HasValue(keyName, typeof(bool)))
            {
                return (bool)optionkey[keyName];
            }

            // When the value is missing or is not a bool, subKey is created under the user root,
            // not under optionkey, and true is returned; the value itself is not written.
            CreateKey(subKey);
            return true;
        }

        public static void CreateKey(string key)
        {
            AP.Deps.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(key);
        }
    }
}
