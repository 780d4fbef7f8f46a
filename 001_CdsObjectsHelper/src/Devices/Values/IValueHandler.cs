/*
 * Declares typed access to parameters, addressed by id and an optional sub-element path. Every
 * update comes as a plain form and as a Try form returning bool. Besides the typed update, the
 * string and raw forms both take the new value as a string.
 */
namespace CdsObjectsHelper.Devices.Values
{
    /// <summary>
    /// Reads and writes typed parameter values of one connector.
    /// </summary>
    public interface IValueHandler
    {
        /// <summary>
        /// Omitted arguments pass a null path and default(TValue); for example,
        /// GetValue&lt;int&gt;(7) uses 0 as its defaultValue.
        /// </summary>
        TValue GetValue<TValue>(long parameterId, string subElementPath = null, TValue defaultValue = default);

        bool TryGetValue<TValue>(long parameterId, string subElementPath, out TValue value);

        void UpdateValue<TValue>(TValue newValue, long parameterId, string subElementPath = null);

        void UpdateStringValue(string newValue, long parameterId, string subElementPath = null);

        void UpdateRawValue(string newValue, long parameterId, string subElementPath = null);

        bool TryUpdateValue<TValue>(TValue newValue, long parameterId, string subElementPath = null);

        bool TryUpdateStringValue(string newValue, long parameterId, string subElementPath = null);

        bool TryUpdateRawValue(string newValue, long parameterId, string subElementPath = null);
    }
}
