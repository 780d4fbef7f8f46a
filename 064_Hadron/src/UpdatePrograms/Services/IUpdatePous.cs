/*
 * Updates all program units from one verifier context.
 */
using DeviceBinding.Verifiers;

namespace Hadron.UpdatePrograms.Services
{
    public interface IUpdatePous
    {
        void Execute(IDeviceVerifierMasterContext context);
    }
}
