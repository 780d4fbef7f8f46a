/*
 * Receives the master verifier context so that a further check can run.
 */
namespace DeviceBinding.Verifiers {
    public interface IOnAfterVerifyDevice {
        void Verify(IDeviceVerifierMasterContext context);
    }
}
