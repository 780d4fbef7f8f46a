/*
 * Contract reading an SCL file path into an SCL object.
 */
namespace MMS.Client.SCLs
{
    using MMS.Client.Serializers;

    public interface ILoadSCL
    {
        SCL Execute(string filePath);
    }
}
