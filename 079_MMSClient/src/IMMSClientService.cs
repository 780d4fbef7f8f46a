/*
 * Contract of void operations on a client stub. SaveScdNameParameter takes the GUID as a string,
 * so a Guid such as IGetSCDName returns must be converted to text first.
 */
namespace MMS.Client
{
    using PELTELOR.ElreVia.Core.Objects;

    public interface IMMSClientService
    {
        void SaveMD5Hash(IMetaObjectStub mmsClientStub, string filePath);

        void SaveNetAddress(IMetaObjectStub mmsClientStub);

        void RemoveIedDevice(IMetaObjectStub mmsClientStub);

        void SaveScdNameParameter(IMetaObjectStub mmsClientStub, string guidString);
    }
}
