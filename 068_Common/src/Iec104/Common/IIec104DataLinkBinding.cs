/*
 * Device binding with link timeouts; the verifier requires T2 < T1 < T3.
 */
namespace Iec104.Common
{
    public interface IIec104DataLinkBinding : DeviceBinding.IDeviceBinding
    {
        int TimeOutT1 { get; }
        int TimeOutT2 { get; }
        int TimeOutT3 { get; }
    }
}
