/*
 * Checks that the Ethernet interface numbers chosen for SNTP and for PTP belong to enabled "NET n"
 * connectors under the CPU. The valid numbers are read from the CPU meta object's sub-objects
 * through the object manager. A failure sets the message, a position and an offset. The SNTP check
 * runs before the PTP one, so at most one error comes back per call.
 */
namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using DeviceBinding;
    using DeviceBinding.Verifiers;

    /// <summary>
    /// Represents the verifier of the Ethernet interfaces selected for SNTP and PTP.
    /// The selected interfaces must be enabled NET interfaces of the device.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SntpEthernetInterfaceVerifierAttribute : Attribute, ILegacyDeviceVerifier, ILegacyPositionable
    {
        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public PELTELOR.ElreVia.Core.Messages.Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        public long Position { get; private set; }

        public short PositionOffset { get; private set; }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var binding = deviceBinding as CpuBinding;
            // While either protocol is enabled, both interface choices are checked.
            if (binding.EnableSntp || binding.EnablePtp)
            {
                var projectHandle = binding.MetaObject.ProjectHandle;

                // Deferred query, evaluated again by each Contains call below. A sub-object counts
                // when its name contains "NET " and a digit 1-9, its object is an
                // IExplicitConnector, and host parameter 16 reads true or is absent; its number is
                // the name's last character. With "NET 1" enabled and "NET 2" set to "False", the
                // result is {1}.
                var validsIds = from objectGuid in binding.MetaObject.SubObjectGuids
                                let mos = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid)
                                where Regex.IsMatch(mos.Name, @"NET [1-9]")
                                let connector = AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object as IExplicitConnector
                                where connector != null
                                let enableInterfaceParam = connector.HostParameterSet.GetParameter(16)
                                let enableInterface = enableInterfaceParam != null ? bool.Parse(enableInterfaceParam.Value) : true
                                where enableInterface
                                select int.Parse(mos.Name.Last().ToString());

                if (!validsIds.Contains(binding.SntpEthernetInterface))
                {
                    // For interface 2 chosen but not valid, the message is built around "NET 2".
                    var interfaceMessage = string.Format(CultureInfo.InvariantCulture, "NET {0}", binding.SntpEthernetInterface);
                    var message = string.Format(
                        CultureInfo.InvariantCulture,
                        Hadron.Strings.SntpEthernetInterfaceVerifier_Message,
                        interfaceMessage);

                    this.FullMessage = message;
                    this.ShortMessage = message;
                    this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                    this.IsDeniedSave = false;
                    // Position and offset tell the editor where to place the message; the PTP
                    // error uses a different pair.
                    this.Position = 0x80000501;
                    this.PositionOffset = 3;
                    return false;
                }

                if (!validsIds.Contains(binding.PtpEthernetInterface))
                {
                    var interfaceMessage = string.Format(CultureInfo.InvariantCulture, "NET {0}", binding.PtpEthernetInterface);
                    var message = string.Format(
                        CultureInfo.InvariantCulture,
                        Hadron.Strings.SntpEthernetInterfaceVerifier_Message,
                        interfaceMessage);

                    this.FullMessage = message;
                    this.ShortMessage = message;
                    this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                    this.IsDeniedSave = false;
                    this.Position = 0x80000507;
                    this.PositionOffset = 2;
                    return false;
                }
            }

            return true;
        }
    }
}
