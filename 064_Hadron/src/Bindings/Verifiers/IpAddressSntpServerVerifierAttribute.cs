namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Globalization;
    using System.Net;
    using CodeBase.Helper;
    using DeviceBinding;
    using DeviceBinding.Verifiers;

    /// <summary>
    /// Represents a Verifier that has to be used in the class IPAdressSntpServer property declaration.
    /// The corresponding verification process will be carried out after a intervention in some field of this property
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IPAddressSntpServerVerifierAttribute : Attribute, ILegacyDeviceVerifier
    {
        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public PELTELOR.ElreVia.Core.Messages.Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var binding = deviceBinding as CpuBinding;
            var sntpIpAddr = TypeHelper.ToIPAddress(binding.SntpIPAddressSecondServer);
            var ipIsValid = (sntpIpAddr != IPAddress.Broadcast.ToString()) &&
                            (sntpIpAddr != IPAddress.Any.ToString());

            if (binding.EnableSntp && ipIsValid)
            {
                if (binding.SntpIPAddressFirstServer == binding.SntpIPAddressSecondServer)
                {
                    // The format call gets no arguments, so the resource text is used as the
                    // message.
                    this.FullMessage = string.Format(
                        CultureInfo.InvariantCulture,
                        Hadron.Strings.IPAddressSntpServerVerifier_SntpServersSameIpAddress);
                    this.ShortMessage = string.Format(
                        CultureInfo.InvariantCulture,
                        Hadron.Strings.IPAddressSntpServerVerifier_SntpServersSameIpAddress);

                    this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }
            }

            return true;
        }
    }
}
