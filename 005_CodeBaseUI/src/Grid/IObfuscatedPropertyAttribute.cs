using DeviceBinding;

namespace CodeBaseUI.Grid
{
    /// <summary>
    /// Represent Obviouscated Attribute in device parameter list
    /// </summary>
    /// <seealso cref="ObfuscatedPropertyAttribute"/>
    /// <seealso cref="XipObfuscatedPropertyAttribute"/>
    public interface IObfuscatedPropertyAttribute
    {
        /// <summary>
        /// The index to puts parameters into right position order
        /// </summary>
        int Index { get; }
        /// <summary>
        /// If obfuscating is enabled the content of the paramter value is hide by asterks. Othwise the value is read only.	
        /// </summary>
        /// <param name="deviceBinding"></param>
        /// <returns></returns>
        bool IsObfuscated(IDeviceBinding deviceBinding);
    }
}
