/*
 * Lets a verifier decide whether a given property description should be verified.
 */
using DeviceBinding;

namespace CodeBase.Verifiers
{
    public interface IAllowVerifier
    {
        bool AllowVerify(IPropertyDescription propertyDescription);
    }
}
