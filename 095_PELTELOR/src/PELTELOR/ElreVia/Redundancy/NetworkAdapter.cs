/*
 * Holds a network adapter's name, description and MAC address as plain strings with get/set
 * properties; ToString returns only the MAC address, so anything that shows the object through
 * ToString displays that value.
 */
namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Represents a network adapter.
    /// </summary>
    public class NetworkAdapter
    {
        #region Fields

        public string _stName;
        public string _stDescription;
        public string _stMacAddress;

        #endregion

        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }
        public string Description
        {
            get { return _stDescription; }
            set { _stDescription = value; }
        }
        public string MacAddress
        {
            get { return _stMacAddress; }
            set { _stMacAddress = value; }
        }

        /// <summary>
        /// Returns null when no MAC address has been set.
        /// </summary>
        public override string ToString()
        {
            return _stMacAddress;
        }
    }
}
