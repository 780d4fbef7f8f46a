/*
 * Validates the master IP address of a DNP3 server client entry, attached to
 * ClientConnectedSettingsBinding.IPAddressMaster. Verifier loads the parent Dnp3ServerBinding
 * through a device adapter. When that server uses Port connection mode, the address is not
 * checked. Otherwise the stored text is converted to an address and tested, and on failure the
 * message and severity properties are filled in for the caller to read.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Helper;
using DeviceBinding;
using DeviceBinding.Verifiers;

namespace Dnp3.Server.Bindings.Verifiers {
    /// <summary>
    /// Clients IP validation
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ClientIPVerifierAttribute : Attribute, ILegacyDeviceVerifier {
        /// <summary>
        /// positionId is the parameter position this verifier reports against; the settings binding
        /// passes 2, the position of IPAddressMaster.
        /// </summary>
        public ClientIPVerifierAttribute(long positionId) {
            this.PositionId = positionId;
        }

        #region IDeviceMessage Members
        /// <inheritdoc />
        public long PositionId { get; private set; }

        /// <inheritdoc />
        public short? Offset { get; private set; }

        /// <inheritdoc />
        public string FullMessage { get; private set; }

        /// <inheritdoc />
        public string ShortMessage { get; private set; }

        /// <inheritdoc />
        public Severity Severity { get; private set; }

        /// <inheritdoc />
        public bool IsDeniedSave { get; private set; }

        /// <inheritdoc />
        public bool Verifier(IDeviceBinding deviceBinding) {
            var clientConnected = deviceBinding as ClientConnectedSettingsBinding;
            var adapter = AP.Deps.DeviceAdapterFactory.Create();
            adapter.AddDeviceBindType(typeof(Dnp3ServerBinding));
            // Only the first Dnp3ServerBinding found under the client's parent object is used; if
            // none is found, the IP check still runs.
            var elreViaDevice = ((System.Collections.IEnumerable)adapter.LoadDevices(clientConnected.MetaObject.ProjectHandle, clientConnected.MetaObject.ParentObjectGuid, false)).Cast<Dnp3ServerBinding>().FirstOrDefault();
            if (elreViaDevice != null && (elreViaDevice.ConnectionMode == Dnp3ConnectionMode.Port))
                return true;

            // The setting is stored as a string, so it is turned into an address before
            // validation, and the error message embeds that converted address rather than the raw
            // text.
            var ipAddressSettings = NetworkHelper.GetIPAddress(ParameterHelper.ToIPAddress(clientConnected.IPAddressMaster));
            if (!NetworkHelper.IsValidIPAddress(ipAddressSettings)) {
                var message = string.Format(CultureInfo.InvariantCulture, CodeBase.Strings.EthernetHelper_InvalidIp_FullMessage, ipAddressSettings.ToString());
                this.FullMessage = message;
                this.ShortMessage = message;
                this.Severity = Severity.Error;
                this.IsDeniedSave = false;

                return false;
            }
            return true;
        }
        #endregion
    }
}
