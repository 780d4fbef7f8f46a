namespace CodeBase.Helper
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using System.Globalization;
    using System.Linq;
    using System.Net;

    /// <summary>
    /// Helper class for check IP-Address values and Masks.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "TODO: Fix and remove this when possible.")]
    [SuppressMessage("StyleCop.Design", "CA1052:StaticHolderTypesAnalyzer", Justification = "This class cannot be static because of the protected methods.")]
    public class NetworkHelper
    {
        /// <summary>
        /// Contains an empty IP address (0.0.0.0).
        /// </summary>
        public static readonly IPAddress EmptyIpAddress = IPAddress.Parse("0.0.0.0");

        /// <summary>
        /// The <see cref="IPAddress"/> is valid first network address.
        /// </summary>
        public static readonly IPAddress FirstValidIpAddress = IPAddress.Parse("1.0.0.1");

        /// <summary>
        /// The <see cref="IPAddress"/> is valid last network address.
        /// </summary>
        public static readonly IPAddress LastValidIpAddress = IPAddress.Parse("223.255.255.254");

        /// <summary>
        /// The first byte of loop backs.
        /// </summary>
        public const byte FirstByteLoopBack = 127;

        /// <summary>
        /// Gets an IP address represented by the given value.
        /// Examples of input values: "[192, 168, 0, 1]" "  [192 , 168,  0,1 ] ".
        /// </summary>
        /// <param name="ipAddressValue">Property value of the IP-Address parameter.</param>
        /// <returns>Returns an IP address, if conversion successful;
        /// returns <code>null</code> otherwise.</returns>
        public static IPAddress GetIPAddress(string ipAddressValue)
        {
            IPAddress ipAddress;
            // FixDotNetBug returns an empty string for fewer than four numeric parts, so TryParse
            // fails and null is returned rather than an exception thrown.
            if (IPAddress.TryParse(FixDotNetBug(ParameterHelper.ToIPAddress(ipAddressValue)), out ipAddress))
            {
                return ipAddress;
            }

            return null;
        }

        /// <summary>
        /// Check if the given value is a valid IP.
        /// </summary>
        /// <param name="ipAddress">Ip Address to check.</param>
        /// <returns>
        /// <code>true</code>, if the IP address is valid, <code>false</code> otherwise.
        /// </returns>
        public static bool IsValidIP(string ipAddress)
        {
            // Null or empty input is rejected before GetIPAddress, whose Trim call inside
            // ToIPAddress would throw on null.
            if (!string.IsNullOrEmpty(ipAddress) && GetIPAddress(ipAddress) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if the ip-address is valid in general.
        /// </summary>
        /// <param name="ipAddress">IP-Address to check.</param>
        /// <returns>
        ///   <code>true</code> if the given <paramref name="ipAddress"/> is valid; <code>false</code> otherwise.
        /// </returns>
        public static bool IsValidIPAddress(IPAddress ipAddress)
        {
            if (ipAddress == null)
            {
                return false;
            }

            if (ipAddress.GetAddressBytes().FirstOrDefault() == FirstByteLoopBack)
            {
                return false;
            }

            return (CompareIP(ipAddress, FirstValidIpAddress) >= 0) && (CompareIP(ipAddress, LastValidIpAddress) <= 0);
        }

        /// <summary>
        /// Compares the given ip-addresses.
        /// </summary>
        /// <param name="ip1">First ip-address.</param>
        /// <param name="ip2">Second ip-address.</param>
        /// <returns>
        /// 0 if both ip-addresses are equal; 
        /// >0 if <paramref name="ip1"/> is greater than <paramref name="ip2"/>
        /// &lt;0 if <paramref name="ip1"/> is smaller than <paramref name="ip2"/>.
        /// </returns>
        internal static int CompareIP(IPAddress ip1, IPAddress ip2)
        {
            // Both addresses are assumed to have the same byte count; an IPv6 address against an
            // IPv4 one would index past the shorter array or compare only the first four bytes.
            var ip1Bytes = ip1.GetAddressBytes();
            var ip2Bytes = ip2.GetAddressBytes();
            for (int i = 0; i < ip1Bytes.Length; i++)
            {
                int compareResult = ip1Bytes[i].CompareTo(ip2Bytes[i]);
                if (compareResult != 0)
                {
                    // cancel comparing if one byte is not equal
                    return compareResult;
                }
            }

            // all four bytes are equal
            return 0;
        }

        /// <summary>
        /// Check the given values.
        /// </summary>
        /// <param name="ipAddressValue">IP-Address to check.</param>
        /// <param name="ipFieldName">IP-Address Name of the field.</param>
        /// <param name="ipAddress">Returns the valid IP-Address,
        /// if the IP-Address/Mask is valid; <code>null</code> otherwise.</param>
        /// <param name="errorMessage">error message if failed.</param>   
        /// <returns><code>true</code>, if the IP-Address is valid; <code>false</code> otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        public static bool CheckValidIPAddress(string ipAddressValue, string ipFieldName, out IPAddress ipAddress, out ErrorMessage errorMessage)
        {
            string fullMessage = string.Empty;
            string shortMessage = string.Empty;

            ipAddress = null;
            errorMessage = null;

            // ipAddressValue is normalized here and GetIPAddress normalizes again; the second pass
            // changes nothing for already dotted text.
            string ipValue = ParameterHelper.ToIPAddress(ipAddressValue);
            IPAddress checkedIpAddress = GetIPAddress(ipValue);

            if (!IsValidIPAddress(checkedIpAddress))
            {
                // The message shows the normalized dotted text, not the raw bracketed parameter
                // value.
                fullMessage = string.Format(CultureInfo.InvariantCulture, Strings.EthernetHelper_InvalidIpOnField_FullMessage, ipValue, ipFieldName);
                shortMessage = Strings.EthernetHelper_InvalidIpOnField_ShortMessage;

                errorMessage = new ErrorMessage(fullMessage, shortMessage);

                return false;
            }

            ipAddress = checkedIpAddress;

            return true;
        }

        /// <summary>
        /// Check valid IP-Address the remote target gateway is part of.
        /// </summary>
        /// <param name="ipAdress">IP-Address to check.</param>
        /// <param name="ipFieldName">IP-Address Name of the field.</param>
        /// <param name="subnetMask">Sub-Net-Mask of Gateway.</param>
        /// <param name="errorMessage">Error-Message if the values are invalid.</param>
        /// <returns><code>true</code>, if the IP-Address is valid; <code>false</code> otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        public static bool CheckLocalBroadcast(IPAddress ipAdress, string ipFieldName, IPAddress subnetMask, out ErrorMessage errorMessage)
        {
            string fullMessage = string.Empty;
            string shortMessage = string.Empty;

            errorMessage = null;

            // The return value is inverted compared to the validity checks: true means the error
            // was found and errorMessage is set.
            if (IsLocalBroadcast(ipAdress, subnetMask))
            {
                fullMessage = string.Format(CultureInfo.InvariantCulture, Strings.EthernetHelper_LocalBroadcastError_FullMessage, ipAdress, ipFieldName);
                shortMessage = Strings.EthernetHelper_LocalBroadcastError_ShortMessage;

                errorMessage = new ErrorMessage(fullMessage, shortMessage);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if ip address is a subnetwork address.
        /// </summary>
        /// <param name="ipAdress">IP-Address to check.</param>
        /// <param name="ipFieldName">IP-Address Name of the field.</param>
        /// <param name="subnetMask">Sub-Net-Mask of Gateway.</param>       
        /// <param name="errorMessage">error message.</param>
        /// <returns><code>true</code>, if the IP-Address is a subNetWork-Address; <code>false</code> otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        public static bool CheckSubnetIdentifier(IPAddress ipAdress, string ipFieldName, IPAddress subnetMask, out ErrorMessage errorMessage)
        {
            string fullMessage = string.Empty;
            string shortMessage = string.Empty;

            errorMessage = null;

            // As with CheckLocalBroadcast, true signals the error and false means the address is
            // acceptable.
            if (IsSubnetIdentifier(ipAdress, subnetMask))
            {
                fullMessage = string.Format(CultureInfo.InvariantCulture, Strings.EthernetHelper_SubnetIdentifierError_FullMessage, ipAdress, ipFieldName);
                shortMessage = Strings.EthernetHelper_SubnetIdentifierError_ShortMessage;

                errorMessage = new ErrorMessage(fullMessage, shortMessage);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if the ip-address is part of the subnet of the gatway.
        /// </summary>
        /// <param name="ipAdress">IP-Address to check.</param>
        /// <param name="fieldName">IP-Address Name of the field.</param>
        /// <param name="subnetMask">Sub-Net-Mask of Gateway.</param>
        /// <param name="gateway">Address of the gateway.</param>
        /// <param name="errorMessage">error message.</param> 
        /// <returns>
        /// <code>true</code> if the specified IP-Address is in Subnet of the Gateway;
        /// <code>false</code> otherwise.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        public static bool CheckIPAdressInGatewaySubnet(IPAddress ipAdress, string fieldName, IPAddress subnetMask, IPAddress gateway, out ErrorMessage errorMessage)
        {
            string fullMessage = string.Empty;
            string shortMessage = string.Empty;

            errorMessage = null;

            // Here true means valid; errorMessage is only set when the address lies outside the
            // gateway subnet.
            if (!IsIPAdressInGatewaySubnet(ipAdress, subnetMask, gateway))
            {
                fullMessage = string.Format(
                    CultureInfo.InvariantCulture,
                    Strings.EthernetHelper_IPGatewayNotSameNetwork_FullMessage,
                    ipAdress.ToString(),
                    fieldName);

                shortMessage = Strings.EthernetHelper_IPGatewayNotSameNetwork_ShortMessage;
                errorMessage = new ErrorMessage(fullMessage, shortMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check valid IP-Address.
        /// </summary>
        /// <param name="addressFirstNet">The address first net.</param>
        /// <param name="subnetMaskFirstNet">The subnet mask first net.</param>
        /// <param name="nameFirstNet">The name first net.</param>
        /// <param name="addressNextNet">The address next net.</param>
        /// <param name="subnetmaskNextNet">The subnetmask next net.</param>
        /// <param name="nameNextNet">The name next net.</param>
        /// <param name="errorMessage">error message.</param> 
        /// <returns><code>true</code> if the IP-Address equals for both nets; <code>false</code> otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        public static bool CheckFirstAndNextNetSameNetwork(
            IPAddress addressFirstNet,
            IPAddress subnetMaskFirstNet,
            string nameFirstNet,
            IPAddress addressNextNet,
            IPAddress subnetmaskNextNet,
            string nameNextNet,
            out string errorMessage)
        {
            errorMessage = string.Empty;
            if (IsFirstAndNextIPSameNetwork(addressFirstNet, subnetMaskFirstNet, addressNextNet, subnetmaskNextNet))
            {
                // An overlap with either name null is not reported, and false is returned as if
                // the nets did not conflict.
                if (nameFirstNet != null && nameNextNet != null)
                {
                    errorMessage = string.Format(CultureInfo.InvariantCulture, Strings.EthernetHelper_ConflictingNets, nameFirstNet, nameNextNet);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check the format and the value of the gateway.
        /// </summary>
        /// <param name="gatewayAdressValue">Gateway to check.</param>
        /// <param name="gatewayAdress">Gateway dedicated.</param>
        /// <param name="errorMessage">Error Message.</param>
        /// <returns><code>true</code> if the gateway is valid; <code>false</code> otherwise.</returns>
        public static bool CheckValidGateway(string gatewayAdressValue, out IPAddress gatewayAdress, out ErrorMessage errorMessage)
        {
            bool isEmpty;
            return CheckValidGateway(gatewayAdressValue, false, out isEmpty, out gatewayAdress, out errorMessage);
        }

        /// <summary>
        /// Check the format and the value of the gateway.
        /// </summary>
        /// <param name="gatewayAdressValue">Gateway to check.</param>
        /// <param name="ignoreIfEmpty">Ignore if gateway is empty.</param>
        /// <param name="isEmpty">Indicates if gateway is empty.</param>
        /// <param name="gatewayAdress">Gateway dedicated.</param>
        /// <param name="errorMessage">Error Message.</param>
        /// <returns><code>true</code> if the gateway is valid; <code>false</code> otherwise.</returns>
        public static bool CheckValidGateway(string gatewayAdressValue, bool ignoreIfEmpty, out bool isEmpty, out IPAddress gatewayAdress, out ErrorMessage errorMessage)
        {
            string ipV4Adress = ParameterHelper.ToIPAddress(gatewayAdressValue);
            gatewayAdress = GetIPAddress(ipV4Adress);
            return CheckValidGateway(gatewayAdress, ignoreIfEmpty, out isEmpty, out errorMessage);
        }

        /// <summary>
        /// Check the format and the value of the gateway.
        /// </summary>
        /// <param name="gatewayAdress">Gateway to check.</param>
        /// <param name="ignoreIfEmpty">Ignore if gateway is empty.</param>
        /// <param name="isEmpty">Indicates if gateway is empty.</param>
        /// <param name="errorMessage">Error Message.</param>
        /// <returns><code>true</code> if the gateway is valid; <code>false</code> otherwise.</returns>
        public static bool CheckValidGateway(IPAddress gatewayAdress, bool ignoreIfEmpty, out bool isEmpty, out ErrorMessage errorMessage)
        {
            errorMessage = null;
            //// IPAddress.Any value is checked separately
            isEmpty = object.Equals(gatewayAdress, EmptyIpAddress);

            // Non-short-circuit & is harmless here since both operands are plain bools already
            // computed.
            if (ignoreIfEmpty & isEmpty)
            {
                ////Gateway are allowed to be empty 
                return true;
            }

            if (!IsValidIPAddress(gatewayAdress))
            {
                string fullMessage = string.Format(
                    CultureInfo.InvariantCulture,
                    Strings.EthernetHelper_InvalidGateway_FullMessage,
                    gatewayAdress);

                string shortMessage = Strings.EthernetHelper_InvalidGateway_ShortMessage;
                errorMessage = new ErrorMessage(fullMessage, shortMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check the valid Subnetmask value.
        /// </summary>
        /// <param name="subnetMaskValue">Sub-Net-Mask to check.</param>
        /// <param name="subnetMask">return the valid Subnetmask, if the IP-Address/Mask is valid; null otherwise.</param>
        /// <param name="errorMessage">error message.</param>
        /// <returns><code>true</code> if the Sub-Net-Mask is valid; <code>false</code> otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        public static bool CheckValidSubnetMask(
            string subnetMaskValue,
            out IPAddress subnetMask,
            out ErrorMessage errorMessage)
        {
            string fullMessage = string.Empty;
            string shortMessage = string.Empty;

            subnetMask = null;
            errorMessage = null;

            string subnetMaskvalue = ParameterHelper.ToIPAddress(subnetMaskValue);
            IPAddress checkedSubnetMask = GetIPAddress(subnetMaskvalue);

            // IsValidSubnetMask also rejects null, so unparseable text ends up with the same
            // message as a malformed mask.
            if (!IsValidSubnetMask(checkedSubnetMask))
            {
                fullMessage = string.Format(
                    CultureInfo.InvariantCulture,
                    Strings.EthernetHelper_InvalidSubnetMask_FullMessage,
                    subnetMaskvalue);

                shortMessage = Strings.EthernetHelper_InvalidSubnetMask_ShortMessage;

                errorMessage = new ErrorMessage(fullMessage, shortMessage);

                return false;
            }

            subnetMask = checkedSubnetMask;

            return true;
        }

        /// <summary>
        /// Check if the given IP-address is in same net with the gateway.
        /// </summary>
        /// <param name="ipAddress">IPAddress of this host.</param>
        /// <param name="mask">Sub-Net-Mask of the Gateways net.</param>
        /// <param name="gateway">Address of the gateway.</param>
        /// <returns><code>true</code> if the Gateway is in the same subnet; otherwise<code>false</code>.</returns>
        public static bool IsIPAdressInGatewaySubnet(IPAddress ipAddress, IPAddress mask, IPAddress gateway)
        {
            if (!mask.Equals(IPAddress.Any) && !mask.Equals(IPAddress.None) && !gateway.Equals(IPAddress.Any))
            {
                // The bytes are read in machine byte order, so the uint is not the numeric
                // address; this is fine because only bitwise AND and equality follow.
                uint target = BitConverter.ToUInt32(
                    ipAddress.GetAddressBytes(), 0);
                uint m = BitConverter.ToUInt32(
                    mask.GetAddressBytes(), 0);
                uint gw = BitConverter.ToUInt32(
                    gateway.GetAddressBytes(), 0);

                uint targetsubnet = target & m;
                uint gwsubnet = gw & m;

                return targetsubnet == gwsubnet;
            }

            return true;
        }

        /// <summary>
        /// Checks if two IP-Adresses are equal.
        /// </summary>
        /// <param name="ipFirst">The IP first.</param>
        /// <param name="ipNext">The IP next.</param>
        /// <param name="ipDescFirst">The IP desc first.</param>
        /// <param name="ipDescNext">The IP desc next.</param>
        /// <param name="errorMessage">error message.</param> 
        /// <returns><code>false</code> if IP-Addresses are not equal; <code>true</code> otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        protected static bool CheckSameIP(IPAddress ipFirst, IPAddress ipNext, string ipDescFirst, string ipDescNext, out ErrorMessage errorMessage)
        {
            string fullMessage = string.Empty;
            string shortMessage = string.Empty;

            errorMessage = null;

            // A missing address is not treated as a duplicate, so no error is produced.
            if (ipFirst == null || ipNext == null)
            {
                return false;
            }

            if (ipFirst.Equals(ipNext))
            {
                fullMessage = string.Format(
                    CultureInfo.InvariantCulture,
                    Strings.EthernetHelper_SameIpAddress_FullMessage,
                    ipDescFirst,
                    ipDescNext);

                shortMessage = string.Format(
                    CultureInfo.InvariantCulture,
                    Strings.EthernetHelper_SameIpAddress_ShortMessage,
                    ipDescFirst);

                errorMessage = new ErrorMessage(fullMessage, shortMessage);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is valid sub net mask] [the specified subnet mask].
        /// </summary>
        /// <param name="subnetMask">The subnet mask.</param>
        /// <returns><code>true</code> if it is valid sub net mask; otherwise, <code>false</code>.</returns>
        protected static bool IsValidSubnetMask(IPAddress subnetMask)
        {
            if (subnetMask == null)
            {
                return false;
            }

            const int around = 8;
            bool hasFoundZero = false;
            string part = null;
            string[] arrayParts = subnetMask.ToString().Split(new[] { '.' });

            foreach (string arrayPart in arrayParts)
            {
                // Each octet is turned into its 8-bit binary text, e.g. 240 becomes "11110000".
                part = Convert.ToString(int.Parse(arrayPart, CultureInfo.InvariantCulture), 2);
                part = part.PadLeft(around, '0');

                // "01" inside one octet means a one after a zero, e.g. 253 = "11111101", which is
                // not a contiguous mask.
                if (part.Contains("01"))
                {
                    return false;
                }

                // Once an octet had a zero, any one in a later octet breaks contiguity, e.g.
                // 255.254.1.0.
                if (hasFoundZero && part.Contains("1"))
                {
                    return false;
                }

                if (part.Contains("0"))
                {
                    hasFoundZero = true;
                }
            }

            // All zeros and all ones pass the bit test but are refused as masks here.
            return !subnetMask.Equals(IPAddress.Any) && !subnetMask.Equals(IPAddress.Broadcast);
        }

        /// <summary>
        /// Determines whether the <paramref name="ipAddress"/>
        /// is a local broadcast IP-Address or not. 
        /// </summary>
        /// <param name="ipAddress">The IP-Address to check. </param>
        /// <param name="mask">Subnet mask.</param>
        /// <returns>
        ///  <code>true</code> if it is a local broadcast; otherwise, <code>false</code>.
        /// </returns>
        protected static bool IsLocalBroadcast(IPAddress ipAddress, IPAddress mask)
        {
            uint ip = BitConverter.ToUInt32(ipAddress.GetAddressBytes(), 0);
            uint m = BitConverter.ToUInt32(mask.GetAddressBytes(), 0);
            return (ip | m) == uint.MaxValue;
        }

        /// <summary>
        /// Determines if <paramref name="ipAddress"/>
        /// is a subnet identifier.
        /// </summary>
        /// <param name="ipAddress">The IP-Address.</param>
        /// <param name="mask">The subNetMask.</param>
        /// <returns><code>true</code> if it is a subnet identifier; otherwise, <code>false</code>.</returns>
        protected static bool IsSubnetIdentifier(IPAddress ipAddress, IPAddress mask)
        {
            uint ip = BitConverter.ToUInt32(ipAddress.GetAddressBytes(), 0);
            uint m = BitConverter.ToUInt32(mask.GetAddressBytes(), 0);
            return (ip & (~m)) == 0;
        }

        /// <summary>
        /// Determines whether [is first and next IP same network] [the specified address first net].
        /// </summary>
        /// <param name="addressFirstNet">The address first net.</param>
        /// <param name="subnetMaskFirstNet">The subnet mask first net.</param>
        /// <param name="addressNextNet">The address next net.</param>
        /// <param name="subnetMaskNextNet">The subnet mask next net.</param>
        /// <returns>
        /// <code>true</code> if it [is first and next IP same network] [the specified address first net]; otherwise, <code>false</code>.
        /// </returns>
        protected static bool IsFirstAndNextIPSameNetwork(
            IPAddress addressFirstNet,
            IPAddress subnetMaskFirstNet,
            IPAddress addressNextNet,
            IPAddress subnetMaskNextNet)
        {
            uint ipAddressFirstNet = BitConverter.ToUInt32(addressFirstNet.GetAddressBytes(), 0);
            uint maskFirstNet = BitConverter.ToUInt32(subnetMaskFirstNet.GetAddressBytes(), 0);
            uint ipAddressNextNet = BitConverter.ToUInt32(addressNextNet.GetAddressBytes(), 0);
            uint maskNextNet = BitConverter.ToUInt32(subnetMaskNextNet.GetAddressBytes(), 0);

            // Check if there is an overlap of the smaller subnet with the bigger subnet
            // This logic is for CIDR routing
            // example of an IP address 192.168.0.1 with 
            // subnet1 255.255.255.0 (part of 192.168.0.0/24) and
            // subnet2 255.255.254.0 (part of 192.168.0.0/23), must return true
            // example, subnet1 255.255.254.0 (part of 192.168.0.0/23) and
            // subnet2 255.255.255.0 (part of 192.168.0.0/24), must return true
            uint minMask = Math.Min(maskFirstNet, maskNextNet);
            uint firstNetAndoperator = ipAddressFirstNet & minMask;
            uint nextNetAndoperator = ipAddressNextNet & minMask;
            
            // Both addresses are masked with the same mask, so the two networks overlap when their
            // common prefix matches.
            if (firstNetAndoperator == nextNetAndoperator)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Normalizes the four address parts, e.g. removes their leading zeros.
        /// </summary>
        /// <param name="ipAddress">The IP address.</param>
        /// <returns>The fixed IP address; an empty string if the address has not four numeric parts.</returns>
        private static string FixDotNetBug(string ipAddress)
        {
            string[] addressParts = ipAddress.Split(new[] { '.' });
            // More than four parts are accepted; only the first four are used.
            if (addressParts.Length < 4)
            {
                return string.Empty;
            }

            int digit0;
            int digit1;
            int digit2;
            int digit3;
            if (!int.TryParse(addressParts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out digit0)
                || !int.TryParse(addressParts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out digit1)
                || !int.TryParse(addressParts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out digit2)
                || !int.TryParse(addressParts[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out digit3))
            {
                return string.Empty;
            }
            
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", digit0, digit1, digit2, digit3);
        }
    }
}
