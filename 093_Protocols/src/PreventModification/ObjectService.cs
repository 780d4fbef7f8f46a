/*
 * Manages one protected code object, a GVL or a POU, for a controller: it finds the object,
 * creates it when needed, registers it for modification protection and rewrites its content.
 * GetObjects lists the candidates: the legacy GUID first, then those registered under ObjectTag,
 * keeping only ones that exist. GetStubFromPlc picks the first of them tied to the reference
 * stub's controller. Both UpdateObjectFromPlc overloads resolve the target through GetObject,
 * suspend protection for its GUID, edit and save it, and resume protection in a finally block. The
 * object type fixed in the constructor selects which helper creates and updates the content.
 */
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

using CodeBase;
using CodeBase.Extensions;
using CodeBase.Helper;

using CodeObject;

using NetExtensions;

namespace Protocols.PreventModification
{
  public class ObjectService : IObjectService
  {
    /// <summary>
    /// Checked by ValidObjectType in the constructor and never reassigned, so it holds only Gvl or
    /// Pou; the switches in CreateObject and UpdateObject rely on that.
    /// </summary>
    private readonly ObjectType objectType;

    /// <summary>
    /// Throws on a blank tag, name or folder name, or on an unsupported type; the GUID and the
    /// option are not checked.
    /// </summary>
    public ObjectService(System.Guid legacyObjectGuid, string objectTag, string objectName, string folderName, ModificationOption modificationOption, ObjectType objectType)
    {
      // validate parameters ...
      Contracts.RequireArgNotNullOrWhiteSpace(objectTag, nameof(objectTag));
      Contracts.RequireArgNotNullOrWhiteSpace(objectName, nameof(objectName));
      Contracts.RequireArgNotNullOrWhiteSpace(folderName, nameof(folderName));
      ValidObjectType(objectType);

      // set properties ...
      LegacyObjectGuid = legacyObjectGuid;
      ObjectTag = objectTag;
      ObjectName = objectName;
      this.objectType = objectType;
      FolderName = folderName;
      ModificationOption = modificationOption;
    }

    public System.Guid LegacyObjectGuid { get; }

    public string ObjectName { get; }

    public string ObjectTag { get; }

    public string FolderName { get; }

    public ModificationOption ModificationOption { get; }

    public IEnumerable<ObjectRef> GetObjects(int projectHandle)
    {
      ObjectRef legacyObjRef = CreateLegacyObject(projectHandle);
      // Prepend puts the legacy reference ahead of the tagged ones, so when it exists it is the
      // first candidate GetStubFromPlc sees. Where drops references whose object no longer exists,
      // the legacy one included.
      return Protocols.AP.Deps.PreventObjectModification.GetObjectRefs(projectHandle, ObjectTag).Prepend(legacyObjRef).Where(o => o.Exists());
    }

    public ObjectRef CreateLegacyObject(int projectHandle)
    {
      return new ObjectRef(projectHandle, LegacyObjectGuid);
    }

    public IMetaObjectStub GetStubFromPlc(IMetaObjectStub referenceStub)
    {
      // A null reference stub yields null instead of throwing.
      if (referenceStub is null)
      {
        return null;
      }

      IEnumerable<ObjectRef> objRefs = GetObjects(referenceStub.ProjectHandle);
      IEnumerable<IMetaObjectStub> stubs = objRefs.ToStubs().WhereAreDescendantsFromPlc(referenceStub);
      // When several candidates pass the filter, the order from GetObjects decides, so the legacy
      // object wins over tagged ones.
      IMetaObjectStub stub = stubs.FirstOrDefault();

      return stub;
    }

    public void AddPreventModification(int projectHandle, System.Guid objectGuid)
    {
      Protocols.AP.Deps.PreventObjectModification.Add(projectHandle, objectGuid, ModificationOption, ObjectTag);
    }

    public void UpdateObjectFromPlc(IMetaObjectStub referenceStub, string interfaceContent, string implementationContent, System.Action<IEditor> afterUpdate = null)
    {
      int projectHandle = referenceStub.ProjectHandle;
      System.Guid objectGuid = GetObject(referenceStub);
      try
      {
        // Protection is lifted only for this GUID while the edit runs; the finally block restores
        // it even when the edit or afterUpdate throws.
        Protocols.AP.Deps.PreventObjectModification.Suspend(objectGuid);

        EditorHelper.ToGenericEditor(projectHandle, objectGuid).TryModifyAndSaveObject(editor =>
        {
          UpdateObject(editor, interfaceContent, implementationContent);
          afterUpdate?.Invoke(editor);
        });
      }
      finally
      {
        Protocols.AP.Deps.PreventObjectModification.Resume(objectGuid);
      }
    }

    /// <summary>
    /// Same flow as the string overload, but the implementation comes as an object and the resolved
    /// GUID is handed back through objectGuid.
    /// </summary>
    public void UpdateObjectFromPlc(IMetaObjectStub referenceStub, string interfaceContent, PELTELOR.ElreVia.ImplementationObject.IImplementationObject implementationObject, out System.Guid objectGuid, System.Action<IEditor> afterUpdate = null)
    {
      int projectHandle = referenceStub.ProjectHandle;
      objectGuid = GetObject(referenceStub);
      try
      {
        Protocols.AP.Deps.PreventObjectModification.Suspend(objectGuid);

        EditorHelper.ToGenericEditor(projectHandle, objectGuid).TryModifyAndSaveObject(editor =>
        {
          UpdateObject(editor, interfaceContent, implementationObject);
          afterUpdate?.Invoke(editor);
        });
      }
      finally
      {
        Protocols.AP.Deps.PreventObjectModification.Resume(objectGuid);
      }
    }

    /// <summary>
    /// Resolution order: first an object already tracked for this controller. Otherwise an existing
    /// GVL, then an existing POU named ObjectName, which gets registered. Otherwise a new object is
    /// created in FolderName, or in the application node when no folder node comes back, and
    /// registered too. Example: a POU named ObjectName exists but is untracked, so its GUID is
    /// registered with ModificationOption and ObjectTag and returned.
    /// </summary>
    private System.Guid GetObject(IMetaObjectStub referenceStub)
    {
      IMetaObjectStub stub = GetStubFromPlc(referenceStub);
      if (stub != null)
      {
        // Already exists
        return stub.ObjectGuid;
      }

      bool existsGvl = Finder.ExistsGvlFrom(referenceStub, ObjectName);
      bool existsPou = Finder.ExistsPouFrom(referenceStub, ObjectName);

      if (existsGvl || existsPou)
      {
        // Add prevent modification to already existing object ...
        stub = existsGvl
          ? Finder.GetGvlFrom(referenceStub, ObjectName)
          : Finder.GetPouFrom(referenceStub, ObjectName);

        AddPreventModification(stub.ProjectHandle, stub.ObjectGuid);
        return stub.ObjectGuid;
      }

      // Create object ...
      IMetaObjectStub appStub = Finder.GetApplicationFrom(referenceStub);
      PELTELOR.ElreVia.Core.Objects.IPSNode folder = FolderHelper.GetFolderNode(appStub.ProjectHandle, appStub.ObjectGuid, FolderName, isCreateIfNotExist: true);
      IPSNode parentNode = folder ?? appStub.ToPSNode();
      IPSNode node = CreateObject(parentNode);

      AddPreventModification(node.ProjectHandle, node.ObjectGuid);
      return node.ObjectGuid;
    }

    private IPSNode CreateObject(IPSNode parentNode)
    {
      switch (objectType)
      {
        case ObjectType.Gvl:
          return GvlHelper.CreateGvl(ObjectName, parentNode);
        case ObjectType.Pou:
          // A fresh GUID is generated for the POU, and both remaining text arguments are empty.
          return PouHelper.CreatePou(parentNode, System.Guid.NewGuid(), ObjectName, string.Empty, string.Empty);
      }
      return null;
    }

    private void UpdateObject(IEditor editor, string interfaceContent, PELTELOR.ElreVia.ImplementationObject.IImplementationObject implementationObject)
    {
      switch (objectType)
      {
        case ObjectType.Gvl:
          // The implementation argument is not used for a GVL.
          GvlHelper.UpdateGvlContent(editor, interfaceContent);
          break;
        case ObjectType.Pou:
          PouHelper.UpdatePou(editor, interfaceContent, implementationObject);
          break;
      }
    }

    private void UpdateObject(IEditor editor, string interfaceContent, string implementationContent)
    {
      switch (objectType)
      {
        case ObjectType.Gvl:
          GvlHelper.UpdateGvlContent(editor, interfaceContent);
          break;
        case ObjectType.Pou:
          PouHelper.UpdatePouST(editor, interfaceContent, implementationContent);
          break;
      }
    }

    private static void ValidObjectType(ObjectType objectType)
    {
      // Any other enum value, including an undefined integer cast to the enum, throws
      // ArgumentException naming the value.
      if (objectType != ObjectType.Gvl && objectType != ObjectType.Pou)
      {
        throw new System.ArgumentException($"Argument value '{objectType}' is not supported.", nameof(objectType));
      }
    }
  }
}
