/*
 * Contract for finding, loading and removing SCD external file objects from application or
 * reference stubs, and for supplying a temporary SCD file path. Removal works either by Guid or
 * through RemoveExternalFileByCache, which takes no argument.
 */
namespace MMS.Client.SCD
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ExternalFileObject;

    public interface ISCDProvider
    {
        /// <summary>
        /// This settable property is the only state the contract exposes, and any caller holding
        /// the provider can replace it.
        /// </summary>
        IExternalFileObject4 SCDExternalFileObject { get; set; }

        void LoadScdExternalFile(IMetaObjectStub referenceStub);

        void RemoveExternalFileByCache();

        void RemoveExternalFile(Guid externalFileGuid);

        IEnumerable<IExternalFileObject4> GetScdExternalFiles(IMetaObjectStub appStub);

        bool IsSCDExternalFileFromMmsClient(IMetaObjectStub externalFileStub);

        bool IsSCDExternalFile(IMetaObjectStub externalFileStub);

        IEnumerable<IMetaObjectStub> GetAllSCDExternalFiles(IMetaObjectStub appStub);

        void RemoveOldSCDs(IMetaObjectStub referenceStub);

        string GetTemporaryScdFile();
    }
}
