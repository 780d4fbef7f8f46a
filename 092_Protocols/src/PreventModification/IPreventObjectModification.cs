/*
 * Central registry that protects project objects with ModificationOption flags. Objects are
 * registered by type with an optional predicate, by a function that computes options per stub, or
 * by project handle and guid with tags; Start begins protection. Tagged objects are found again
 * through GetObjectRefs, GetStubs and GetStubsFromPlc. Protection can be suspended and resumed
 * globally or per guid, or suppressed only while a given action runs.
 */
using CodeObject;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;

namespace Protocols.PreventModification
{
    public interface IPreventObjectModification
    {
        /// <summary>
        /// By default all four flag bits (All) are protected.
        /// </summary>
        void Add(Type type, ModificationOption modificationOption = ModificationOption.All, Predicate<IMetaObjectStub> predicate = null);
        void Add(Func<IMetaObjectStub, ModificationOption> preventModification);
        /// <summary>
        /// The tags given here are the same kind of string that the tag lookups below take.
        /// </summary>
        void Add(int projectHandle, Guid objectGuid, ModificationOption modificationOption = ModificationOption.All, params string[] tags);
        void Start();

        IEnumerable<ObjectRef> GetObjectRefs(int projectHandle, string tag);
        IEnumerable<IMetaObjectStub> GetStubs(int projectHandle, string tag);
        IEnumerable<IMetaObjectStub> GetStubsFromPlc(IMetaObjectStub referenceStub, string tag);

        void RegisterCodeObject(IMetaObjectStub stub, ModificationOption modificationOption = ModificationOption.All);
        void RenameObject(IMetaObjectStub stub, string newName);
        void RemoveObject(IMetaObjectStub stub);

        [Obsolete("Don't use this property. The project with this property crash when open on ELREVIA.")]
        IPreventModificationProperty CreateModificationProperty(ModificationOption options);
        IObjectService CreateObjectService(Guid legacyObjectGuid, string objectTag, string objectName, string folderName, ModificationOption modificationOption, ObjectType objectType);

        /// <summary>
        /// SuspendAll and ResumeAll act as a pair, as do Suspend and Resume for a single guid.
        /// </summary>
        void SuspendAll();
        void ResumeAll();

        void Suspend(Guid objectGuid);
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", Justification = "Other method name would be unclear.")]
        void Resume(Guid objectGuid);
        void ResetAllProtections();

        ModificationOption GetModificationOption(int projectHandle, Guid objectGuid);

        /// <summary>
        /// In the bool overload the delegate returns bool; the Action overload returns nothing.
        /// </summary>
        bool TryModifyAndSaveObject(IMetaObjectStub stub, Func<IEditor, bool> modifyObject);
        void TryModifyAndSaveObject(IMetaObjectStub stub, Action<IEditor> modifyObject);

        /// <summary>
        /// Each overload passes parameters on to the action, so callers can avoid capturing state
        /// in a closure.
        /// </summary>
        bool RunWithPreventModificationSuppressed<TParams>(Func<TParams, bool> action, TParams parameters);
        void RunWithPreventModificationSuppressed<TParams>(Action<TParams> action, TParams parameters);
        void RunWithPreventModificationSuppressed(Action action);
    }
}
