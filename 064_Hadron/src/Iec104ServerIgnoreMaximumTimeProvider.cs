/*
 * Answers a device-binding query about ignoring a property: it finds the PLC device above the
 * binding's object and returns false when that device is the NextoHX target, otherwise null.
 */
namespace Hadron
{
    using PELTELOR.ElreVia.Core.Components;
    using Iec104.Server;
    using static AP;

    /// <summary>
    /// Ignores specified property in the Iec104 server.
    /// </summary>
    [TypeGuid("{bcc1a687-f535-4239-a88d-4259356abcb1}")]
    internal class Iec104ServerIgnoreMaximumTimeProvider : IIgnoreMaximumTimeProvider, DeviceBinding.IIgnorePropertyProvider
    {
        /// <inheritdoc />
        public bool? IgnoreProperty(DeviceBinding.IDeviceBinding deviceBinding)
        {
            var providedParentDeviceIdentification = CodeObject.Finder.GetPlcDeviceFrom(CodeObject.Stubber.ToStub(deviceBinding.MetaObject));
            if (NextoHX.Looks.Target.IsDevice(providedParentDeviceIdentification))
            {
                return false;
            }

            // Null gives no answer for any other device.
            return null;
        }
    }
}
