/*
 * Checks bindings within a context and yields any messages it finds.
 */
namespace DeviceBinding.Verifiers
{
    using System.Collections.Generic;

    public interface IDeviceVerifier
    {
        IEnumerable<IDeviceMessage> Verify(DeviceVerifierContext context);
    }
}
