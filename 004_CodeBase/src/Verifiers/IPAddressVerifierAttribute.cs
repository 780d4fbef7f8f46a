namespace CodeBase.Verifiers
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using CodeBase.Helper;
    using Strings = CodeBase.Strings;
    using DeviceBinding;
    using DeviceBinding.Verifiers;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Represents an attribute that adds an verification to an IP address property.
    /// This verification should be applied to properties of DataTypes,.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IPAddressVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// This regex is used to validate that the IP is inside [ ] characters.
        /// </summary>
        private static readonly Regex _IPAddressRegex = new Regex(@"^\s*\[(\s*\d+\s*,){3}\s*\d+\s*\]\s*$", RegexOptions.Compiled);

        /// <summary>
        /// This regex is used to find numbers when parsing the IP address.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1311:StaticReadonlyFieldsMustStartWithUpperCase", Justification = "Reviewed.")]
        private static readonly Regex _NumberWord = new Regex(@"\b\d+\b", RegexOptions.Compiled);

        /// <summary>
        /// Initializes the IPAdressVerifier with the positionId.
        /// </summary>
        /// <param name="positionId">The IP address parameter id.</param>
        public IPAddressVerifierAttribute(long positionId)
        {
            PositionId = positionId;
        }

        /// <summary>
        /// Initializes the IPAdressVerifier with the positionId and the offset.
        /// </summary>
        /// <param name="positionId">The IP address parameter id.</param>
        /// <param name="offset">The offset of IPAddress parameter.</param>
        public IPAddressVerifierAttribute(long positionId, short offset)
        {
            PositionId = positionId;
            Offset = offset;
        }

        /// <summary>
        /// Gets the position identifier of the parameter. This identifier is unique per AddOn.
        /// </summary>
        public long PositionId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the offset of the IPAddress parameter. The offset is used to get the IPAddress from the Array parameter.
        /// </summary>
        public short? Offset
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets detailed description of iec-check error. This message is shown in iec-check dialog.
        /// </summary>
        public string FullMessage
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets short error message. This message is shown in error list.
        /// If no short message is given, here default must be returned.
        /// </summary>
        public string ShortMessage
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets severity that will be used when saving.
        /// </summary>
        public Severity Severity
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this error will be used when saving.
        /// </summary>
        public bool IsDeniedSave
        {
            get;
            private set;
        }

        /// <summary>
        /// Method to verify ip address.
        /// </summary>
        /// <param name="deviceBinding">The binding object.</param>
        /// <returns>When verification is passed <c>true</c>, otherwise <c>false</c>.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // The verifier instance is an attribute, so message properties set on failure stay on
            // it; a later passing call does not clear them.
            var type = deviceBinding.GetType();
            var propertyInfo = CodeBase.AP.Deps.DeviceAdapterFactory.GetPropertyInfo(type, PositionId, Offset);

            if (propertyInfo == null)
            {
                if (!Offset.HasValue)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.InvariantCulture,
                        "The property with position id {0} does not exist in the binding.", PositionId));
                }

                throw new ArgumentException(string.Format(
                    CultureInfo.InvariantCulture,
                    "The property with position id {0} and offset {1} does not exist in the binding.", PositionId, Offset));
            }

            var deviceAdapter = CodeBase.AP.Deps.DeviceAdapterFactory.Create();
            deviceAdapter.AddDeviceBindType(type);
            var propertyDescription = deviceAdapter.GetPropertyDescription(deviceBinding, propertyInfo.Name);

            // Bindings that implement IAllowVerifier can opt a property out of the check, and an
            // opted-out property counts as valid.
            if (typeof(IAllowVerifier).IsAssignableFrom(type) && !(deviceBinding as IAllowVerifier).AllowVerify(propertyDescription))
            {
                return true;
            }

            var ipValue = propertyInfo.GetValue(deviceBinding, null);

            if (!_IPAddressRegex.IsMatch(ipValue.ToString()))
            {
                this.SetErrorConfig(Strings.IPAddressVerifier_InvalidIPAddressFormat, true);
                return false;
            }

            // Each number is range-checked separately, so "[300, 1, 1, 1]" fails here even though
            // it matched the format. A number too long for int also fails, because TryParse
            // returns false.
            foreach (var number in _NumberWord.Matches(ipValue.ToString()))
            {
                var n = 0;
                if (!int.TryParse(number.ToString(), out n) || n > 255 || n < 0)
                {
                    this.SetErrorConfig(Strings.EthernetHelper_InvalidIpOnField_ShortMessage, true);
                    return false;
                }
            }

            // This check runs only after format and range pass, and it is the only failure that
            // still allows saving.
            var ip = NetworkHelper.GetIPAddress(ipValue.ToString().ToIPAddress());

            if (!NetworkHelper.IsValidIPAddress(ip))
            {
                // The full and short messages are the same text, so both views show the formatted
                // address.
                this.SetErrorConfig(string.Format(CultureInfo.InvariantCulture, Strings.EthernetHelper_InvalidIp_FullMessage, ip.ToString()), false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Method to set the error configuration objects.
        /// </summary>
        /// <param name="message">Message to set.</param>
        /// <param name="isDeniedToSave">Flag to determine that the project can not be saved.</param>
        private void SetErrorConfig(string message, bool isDeniedToSave)
        {
            this.FullMessage = message;
            this.ShortMessage = message;
            this.Severity = Severity.Error;
            this.IsDeniedSave = isDeniedToSave;
        }
    }
}
