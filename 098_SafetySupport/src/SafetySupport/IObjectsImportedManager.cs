/*
 * Declares a contract for import state and imported objects: whether a safety project import is
 * running, whether any or a given object counts as imported, deleting imported objects, suspending
 * and resuming all or chosen objects by Guid, and getting an object to modify.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;

namespace SafetySupport
{
    public interface IObjectsImportedManager
    {
        bool IsImportingSafetyProject { get; }
        bool AreObjectsImported { get; }
        void DeleteSafetyObjectsImported();
        /// <summary>
        /// Each query comes in three overloads that identify the object by project handle plus
        /// Guid, by stub, or by metaobject.
        /// </summary>
        bool IsObjectImported(int projectHandle, Guid objectGuid);
        bool IsObjectImported(IMetaObjectStub stub);
        bool IsObjectImported(IMetaObject metaObject);
        void SuspendAll();
        void ResumeAll();
        /// <summary>
        /// With params, callers may pass any number of Guids, including none.
        /// </summary>
        void Suspend(params Guid[] objectGuids);
        /// <summary>
        /// CA1716 is suppressed because Resume matches a keyword reserved in another .NET language.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", Justification = "TODO: Fix and remove this when possible.")]
        void Resume(params Guid[] objectGuids);
        IMetaObject GetObjectToModify(int projectHandle, Guid objectGuid);
        IMetaObject GetObjectToModify(IMetaObjectStub stub);
        IMetaObject GetObjectToModify(IMetaObject metaObject);
    }
}
