/*
 * Checks the IP address of a client settings binding, but only when the parent IEC104 server node
 * is not in Port mode. The parent node is loaded through a device adapter created for
 * Iec104ServerBinding, using the binding's project handle and parent object GUID. The stored
 * address is then converted and rejected when NetworkHelper deems it invalid or when it equals one
 * of two fixed addresses. The invalid-IP text, formatted with the address, becomes both the full
 * and the short message.
 */
namespace Iec104.Server.Bindings.Verifiers
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using CodeBase;
    using CodeBase.Helper;
    using PELTELOR.ElreVia.Core.Messages;
    using DeviceBinding;
    using DeviceBinding.Verifiers;
    using AP = Iec104.Server.AP;
    using Strings = Iec104.Server.Strings;

    /// <summary>
    /// Check verifier for IPAddress.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IPAddressVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Invalid IP address for use for communicaton with Automation.
        /// </summary>
        private static readonly IPAddress[] invalidIps = new IPAddress[] { IPAddress.Parse("1.0.0.0"), IPAddress.Parse("223.255.255.255") };

        /// <summary>
        /// Initializes a new instance of the <see cref="IPAddressVerifierAttribute"/> class.
        /// </summary>
        /// <param name="positionId">Property position</param>
        public IPAddressVerifierAttribute(long positionId)
        {
            // The position is stored only; Verifier does not read it.
            this.PositionId = positionId;
        }

        /// <summary>
        /// Gets cursor offset
        /// </summary>
        public short? Offset { get; private set; }

        /// <summary>
        /// Gets property position
        /// </summary>
        public long PositionId { get; private set; }

        /// <inheritdoc/>
        public string FullMessage { get; private set; }

        /// <inheritdoc/>
        public string ShortMessage { get; private set; }

        /// <inheritdoc/>
        public Severity Severity { get; private set; }

        /// <inheritdoc/>
        public bool IsDeniedSave { get; private set; }

        /// <inheritdoc/>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var clientSettingsBinding = deviceBinding as ClientConnectedSettingsBinding;

            // The adapter is created for Iec104ServerBinding alone, which matches the Cast applied
            // to the loaded nodes.
            var da = AP.Deps.DeviceAdapterFactory.Create(new[] { typeof(Iec104ServerBinding) });
            var node = da.LoadDevices(
                clientSettingsBinding.MetaObject.ProjectHandle,
                clientSettingsBinding.MetaObject.ParentObjectGuid,
                false)
                .Cast<Iec104ServerBinding>()
                .FirstOrDefault();

            // If no parent node is found, execution falls through to the address check. Only a
            // found node in Port mode skips it, matching GetListenPorts, which reports no TCP port
            // in that mode.
            if (node != null && node.ConnectionMode == Iec104ConnectionMode.Port)
            {
                return true;
            }

            // ParameterHelper converts the stored value, and NetworkHelper turns the result into
            // the IPAddress that is validated and compared.
            var iPAddr = NetworkHelper.GetIPAddress(ParameterHelper.ToIPAddress(clientSettingsBinding.IPAddress));

            if (!NetworkHelper.IsValidIPAddress(iPAddr) || invalidIps.Contains(iPAddr))
            {
                // The address text fills the placeholder of the shared invalid-IP message. The
                // same string is then used as both the full and the short message.
                var msg = string.Format(
                    CultureInfo.InvariantCulture,
                    CodeBase.Strings.EthernetHelper_InvalidIp_FullMessage,
                    iPAddr.ToString());

                this.FullMessage = msg;
                this.ShortMessage = msg;
                this.Severity = Severity.Warning;
                this.IsDeniedSave = false;

                return false;
            }

            // Any address that passes both tests is accepted.
            return true;
        }
    }
}
