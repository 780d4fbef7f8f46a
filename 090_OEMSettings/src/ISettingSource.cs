/*
 * Declares a key-based lookup that returns whether the key was found and outputs its value.
 */
namespace OEMSettings
{
    internal interface ISettingSource
    {
        bool TryGetValue(string key, out object value);
    }
}
