/*
 * Replaces the SCD file of an MMS client by dropping the cached external file, creating a new
 * external file for the client from the given path, and refreshing the client's SCL information.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace MMS.Client
{
    [TypeGuid("{CC169563-0055-43A5-A37E-6907CE9C7590}")]
    public class UpdateConfiguration : IUpdateConfiguration
    {
        public void Execute(IMetaObjectStub mmsClientStub, string newScdFilePath)
        {
            AP.Deps.SCDProvider.RemoveExternalFileByCache();
            AP.Deps.SCDExternalFileFactory.Create(mmsClientStub, newScdFilePath);
            AP.Deps.SCLProvider.UpdateSclInformationFrom(mmsClientStub);
        }
    }
}
