/*
 * Contract checking an SCL object and returning a bool result.
 */
namespace MMS.Client.SCLs
{
    using MMS.Client.Serializers;

    public interface IVerifySCL
    {
        bool Execute(SCL scl);
    }
}
