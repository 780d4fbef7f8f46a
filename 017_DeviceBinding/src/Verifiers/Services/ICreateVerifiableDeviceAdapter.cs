/*
 * A single operation that returns a device adapter that can be verified.
 */
using DeviceBinding.Verifiers;
using PELTELOR.ElreVia.Core;
using CommunityToolkit.Diagnostics;

namespace DeviceBinding.Verifiers.Services
{
    public interface ICreateVerifiableDeviceAdapter
    {
        DeviceBinding.IDeviceAdapter Execute();
    }
}
