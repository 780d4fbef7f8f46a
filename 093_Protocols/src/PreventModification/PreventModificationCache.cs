/*
 * Caches, per object, how far it is protected from modification. The backing store is a table of
 * object names and options, kept as XML in an attribute of the controller device that owns those
 * objects. Two dictionaries hold the state: options per object reference, filled lazily through
 * LoadModificationOption, and the name table per controller reference, filled lazily from the
 * device attribute. Writes go through Save under PreventObjectModification's
 * TryModifyAndSaveObject. Object manager events for removals and renames, and the primary project
 * switch, drop stale cache entries; a rename also moves the table entry to the new name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using CodeBase;
using CodeBase.Extensions;
using CodeBase.Helper;

using CodeObject;

using NetExtensions;

namespace Protocols.PreventModification
{
  internal class PreventModificationCache
  {
    private const string AttributeName = "mastertool:preventmodification";

    /// <summary>
    /// Options resolved per object; single entries are removed on removal or rename, and the whole
    /// dictionary is cleared after a registration changes a table.
    /// </summary>
    private readonly Dictionary<ObjectRef, ModificationOption> optionsByObjectCache;
    /// <summary>
    /// Name tables keyed by the controller device reference, parsed once and then reused.
    /// </summary>
    private readonly Dictionary<ObjectRef, Names> namesByPlcCache;

    public PreventModificationCache()
    {
      optionsByObjectCache = new Dictionary<ObjectRef, ModificationOption>();
      namesByPlcCache = new Dictionary<ObjectRef, Names>();
      // Subscribing here keeps both caches in step with project switches, removals and renames
      // without callers having to notify the cache.
      Protocols.AP.Deps.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
      Protocols.AP.Deps.ObjectMgr.ObjectRemoved += OnObjectRemoved;
      Protocols.AP.Deps.ObjectMgr.ObjectRenamed += OnObjectRenamed;
    }

    public void RegisterCodeObject(IMetaObjectStub stub, ModificationOption modificationOption = ModificationOption.All)
    {
      ValidateStubForRegister(stub);

      // Nothing is written when the stored option already matches. An object missing from the
      // table reads as Off, so registering Off for it needs no controller. Example: an object at
      // Off registered with All gets its name set to All in its controller's table, and that table
      // is saved to the device.
      if (GetModificationOption(stub, out Names names, out IMetaObjectStub plcStub) != modificationOption)
      {
        // The table lives on the controller, so an object outside any controller can't hold an option.
        if (plcStub is null)
        {
          throw new ArgumentException("The object isn`t below any controller.", nameof(stub));
        }

        names[stub.Name] = modificationOption;
        Save(plcStub, names);
        // Clearing all options rather than one entry forces every later query to reread the
        // updated table.
        optionsByObjectCache.Clear();
      }
    }

    public void RenameObject(IMetaObjectStub stub, string newName)
    {
      Contracts.RequireArgNotNull(stub, nameof(stub));

      // The table entry is moved by OnObjectRenamed, which listens to the object manager's rename
      // event.
      Protocols.AP.Deps.PreventObjectModification.TryModifyAndSaveObject(stub, editor =>
      {
        int projectHandle = editor.ProjectHandle;
        System.Guid objectGuid = editor.ObjectGuid;
        Protocols.AP.Deps.ObjectMgr.RenameObject(projectHandle, objectGuid, newName);
      });
    }

    public void RemoveObject(IMetaObjectStub stub)
    {
      Contracts.RequireArgNotNull(stub, nameof(stub));

      int projectHandle = stub.ProjectHandle;
      System.Guid objectGuid = stub.ObjectGuid;
      string objectName = stub.Name;
      try
      {
        // Prevent an "Object is prevented modification" error ...
        Protocols.AP.Deps.PreventObjectModification.Suspend(objectGuid);

        Protocols.AP.Deps.ObjectMgr.RemoveObject(projectHandle, objectGuid);
        RemoveFromCaches(stub);

        // The name is dropped from the controller table only when a controller is found; without
        // one, only the caches are cleaned.
        if (TryGetNamesFrom(stub, out Names names, out IMetaObjectStub plcStub))
        {
          names.Remove(objectName);
          Save(plcStub, names);
        }
      }
      finally
      {
        Protocols.AP.Deps.PreventObjectModification.Resume(objectGuid);
      }
    }

    public ModificationOption GetModificationOption(int projectHandle, System.Guid objectGuid)
    {
      ObjectRef objRef = new ObjectRef(projectHandle, objectGuid);
      return GetModificationOption(objRef);
    }

    public ModificationOption GetModificationOption(ObjectRef objRef)
    {
      // A reference to a missing object answers Off without touching the cache, so no entry is
      // created for it.
      if (!objRef.Exists())
      {
        return ModificationOption.Off;
      }

      return optionsByObjectCache.GetValueOrCreate(objRef, LoadModificationOption);
    }

    private static void ValidateStubForRegister(IMetaObjectStub stub)
    {
      Contracts.RequireArgNotNull(stub, nameof(stub));

      if (!IsCodeObject(stub))
      {
        throw new ArgumentException("The argument doesn`t implements any one of the valid types.", nameof(stub));
      }
    }

    private static bool IsCodeObject(IMetaObjectStub stub)
    {
      return stub.IsAnyTypes<PELTELOR.ElreVia.POUObject.IPOUObject, PELTELOR.ElreVia.GVLObject.IGVLObject, PELTELOR.ElreVia.DUTObject.IDUTObject>();
    }

    private static Names CreateNamesToPlc(ObjectRef plcRef)
    {
      IDeviceObject device = plcRef.To<IDeviceObject>();

      // Note: When plc doesn't contains the attribute then return empty list
      string xmlText = device.Attributes[AttributeName];
      if (xmlText != null)
      {
        return ParseNames(xmlText);
      }

      return new Names();
    }

    private static void Save(IMetaObjectStub plcStub, Names names)
    {
      // Create xml document: Contains names and options
      // Save to plc attribute ...
      Protocols.AP.Deps.PreventObjectModification.TryModifyAndSaveObject(plcStub, editor =>
      {
        // Each pair becomes an Object element with Name and Option attributes, the option stored
        // as the enum's integer value; the whole table is rewritten on every save.
        IEnumerable<XElement> elements = names
          .Select(p => new[]
          {
                        new XAttribute("Name", p.Key),
                        new XAttribute("Option", (int) p.Value)
          })
          .Select(attribs => new XElement("Object", attribs));

        XElement preventElement = new XElement("PreventModification",
          new XElement("Objects",
            elements
          )
        );

        XDocument doc = new XDocument(preventElement);
        string text = doc.ToString();

        // The new text replaces the whole previous attribute value, so entries absent from names
        // are dropped from the device.
        editor.GetObject<IDeviceObject>(true).Attributes[AttributeName] = text;
      });
    }

    private static Names ParseNames(string text)
    {
      // Expects the shape Save writes. A missing element or attribute, a non-numeric option, or a
      // name repeated exactly makes parsing throw, since ToDictionary rejects duplicate keys.
      Dictionary<string, ModificationOption> options = XDocument.Parse(text)
                              .Element("PreventModification")
                              .Element("Objects")
                              .Elements("Object")
                              .ToDictionary(e => e.Attribute("Name").Value
                                          , e =>
                                          {
                                            string optionText = e.Attribute("Option").Value;
                                            return (ModificationOption)int.Parse(optionText, CultureInfo.InvariantCulture);
                                          });

      // Copying into Names switches lookups to the comparer used for object names.
      return new Names(options);
    }

    /// <summary>
    /// Built from the default name comparison of object stubs, so table lookups compare names the
    /// same way object names are compared.
    /// </summary>
    private static readonly StringComparer NameCmp = StringHelper.ToComparer(CodeObject.MetaObjectStubExtension.DefaultNameComparison);

    private class Names : Dictionary<string, ModificationOption>
    {
      public Names()
          : base(NameCmp)
      {
      }

      public Names(IDictionary<string, ModificationOption> dictionary)
          : base(dictionary, NameCmp)
      {
      }
    }

    private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
    {
      // The removed object may be a code object or a controller, so its reference is dropped from
      // both dictionaries; table entries naming it are left as they are.
      ObjectRef plcRef = new ObjectRef(e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid);

      optionsByObjectCache.Remove(plcRef);
      namesByPlcCache.Remove(plcRef);
    }

    private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
    {
      ObjectRef objRef = new ObjectRef(e.ProjectHandle, e.ObjectGuid);
      string oldName = e.OldName;
      string newName = e.NewName;
      // The cached option was resolved under the old name, so it is dropped before the table is
      // consulted.
      RemoveFromCaches(objRef);

      IMetaObjectStub stub = objRef.ToStub();

      if (TryGetModificationOptionFrom(stub, oldName, out Names names, out IMetaObjectStub plcStub, out ModificationOption option))
      {
        // Example: renaming A to B turns {A: All} into {B: All} and saves it; if B is already
        // present, the handler throws and the table is left unchanged.
        if (names.ContainsKey(newName))
        {
          throw new InvalidOperationException($"The prevent modification already contains the name \"{newName}\".");
        }

        names.Remove(oldName);
        names.Add(newName, option);
        Save(plcStub, names);
      }
    }

    private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
    {
      // Caches are cleared only when a project was open before; a switch from no project keeps
      // them.
      if (oldProject != null)
      {
        optionsByObjectCache.Clear();
        namesByPlcCache.Clear();
      }
    }

    private void RemoveFromCaches(IMetaObjectStub stub)
    {
      RemoveFromCaches(ObjectRef.ToObjectRef(stub));
    }

    private void RemoveFromCaches(ObjectRef objRef)
    {
      optionsByObjectCache.Remove(objRef);
      namesByPlcCache.Remove(objRef);
    }

    private ModificationOption LoadModificationOption(ObjectRef objectRef)
    {
      IMetaObjectStub stub = Stubber.ToStub(objectRef);
      return LoadModificationOption(stub);
    }

    private ModificationOption LoadModificationOption(IMetaObjectStub stub)
    {
      // Objects that are not POUs, GVLs or DUTs are never protected.
      if (!IsCodeObject(stub))
      {
        return ModificationOption.Off;
      }

      return GetModificationOption(stub, out Names names, out IMetaObjectStub plcStub);
    }

    private bool TryGetNamesFrom(IMetaObjectStub referenceStub, out Names names, out IMetaObjectStub plcStub)
    {
      // No controller above the object means no table: both out values are null and the result is
      // false.
      plcStub = referenceStub.GetPlcDeviceFrom();
      if (plcStub is null)
      {
        names = null;
        plcStub = null;
        return false;
      }

      ObjectRef plcRef = ObjectRef.ToObjectRef(plcStub);
      names = namesByPlcCache.GetValueOrCreate(plcRef, CreateNamesToPlc);
      return true;
    }

    private bool TryGetModificationOptionFrom(IMetaObjectStub referenceStub, string name, out Names names, out IMetaObjectStub plcStub, out ModificationOption modificationOption)
    {
      if (!TryGetNamesFrom(referenceStub, out names, out plcStub))
      {
        modificationOption = ModificationOption.Off;
        return false;
      }

      // TryGetValue leaves the option at its default when the name is absent;
      // GetModificationOption turns that false result into Off.
      if (!names.TryGetValue(name, out modificationOption))
      {
        return false;
      }

      return true;
    }

    private bool TryGetModificationOption(IMetaObjectStub stub, out Names names, out IMetaObjectStub plcStub, out ModificationOption modificationOption)
    {
      // A null stub is looked up under the empty name.
      string name = stub?.Name ?? string.Empty;
      return TryGetModificationOptionFrom(stub, name, out names, out plcStub, out modificationOption);
    }

    private ModificationOption GetModificationOption(IMetaObjectStub stub, out Names names, out IMetaObjectStub plcStub)
    {
      if (TryGetModificationOption(stub, out names, out plcStub, out ModificationOption option))
      {
        return option;
      }

      return ModificationOption.Off;
    }
  }
}
