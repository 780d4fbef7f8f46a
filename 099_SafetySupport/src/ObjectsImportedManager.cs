/*
 * Tracks which device-tree objects, modules and folders came from an imported safety project, and
 * guards them against being edited, removed, pasted into or moved. Callers queue guids with
 * AddObject, AddModule and AddFolder. Save then expands the queued objects to their descendants,
 * records each module's rack position, and writes everything plus the source file info to an
 * auxiliary project entry, which is read back when a project is opened. Once all system instances
 * exist, the manager hooks object-manager, project-switch and compile events, and its handlers
 * reject operations on imported objects unless those objects are suspended.
 */
namespace SafetySupport
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Xml.Linq;

  using PELTELOR.ElreVia;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.DeviceObject;

  using CodeBase;
  using CodeBase.Guids;
  using CodeBase.Messages;

  using Evsatro.Devices;
  using Evsatro.Devices.DeviceData;
  using Evsatro.Devices.DeviceData.DevicesBase;
  using Evsatro.Devices.ShapeControllers.Modules;
  using Evsatro.WHSB;

  /// <summary>
  /// Verwaltet die Objekte, die vom SCE-Projekt importiert wurden.
  /// </summary>
  [TypeGuid("{51020c01-7bd0-46da-81c0-e2499beab197}")]
  [SystemInterface("SafetySupport.IObjectsImportedManager")]
  public class ObjectsImportedManager : IObjectsImportedManager
  {
    // Hilfsklasse für die P&F der Information.
    private static class AuxiliaryFile
    {
      // Name, in dem die Information abgespeichert wird.
      private const String AuxiliarFilename = "ObjectsImported_4562eda7";

      /// <summary>
      /// Element and attribute names of the auxiliary XML document. The root holds Objects, Modules
      /// and Folders children plus an optional SafetyProjectFile element, and LoadFromProject must
      /// use the same names to read back what SaveToProject wrote.
      /// </summary>
      private const String ElementNameObjectsImported = "ObjectsImported";
      private const String ElementNameObjects = "Objects";
      private const String ElementNameModules = "Modules";
      private const String ElementNameFolders = "Folders";
      private const String ElementNameObject = "Object";
      private const String ElementNameModule = "Module";
      private const String ElementNameFolder = "Folder";
      private const String AttribNameObjectGuid = "Guid";
      private const String AttribNameObjectName = "Name";
      private const String AttribNameObjectType = "Type";

      /// <summary>
      /// Builds the whole XML document in memory and replaces the auxiliary entry with it, so each
      /// call overwrites the earlier contents. ClearObjectsList passes empty sequences and a null
      /// file to persist an empty state.
      /// </summary>
      public static void SaveToProject(
        int projectHandle,
        IEnumerable<Guid> objectsGuids,
        IEnumerable<ObjectsImportedManager.ModuleInfo> modulesInfos,
        IEnumerable<Guid> folders,
        SafetyProjectFile safetyProjectFile)
      {
        // The three queries below are deferred and run only when the XElement constructors
        // enumerate them, so the existence checks happen at that point. Modules are written as
        // given, without the existence filter applied to objects.
        using (MemoryStream memoryStream = new MemoryStream())
        {
          // Auflisten der importierten Objekte, die im Projekt noch existieren.
          IEnumerable<XElement> objectsElements = objectsGuids
            .Where(objectGuid => AP.Deps.ObjectMgr.ExistsObject(projectHandle, objectGuid))
            .Select(objectGuid => new { objectGuid, objectElement = CreateObjectElement(projectHandle, objectGuid) })
            .Where(a => a.objectElement != null)
            .Select(a => a.objectElement);

          // Auflisten der importierten Module.
          IEnumerable<XElement> modulesElements =
            modulesInfos
            .Select(moduleInfo => moduleInfo.ConvertToXml());

          // Auflisten der Ordner.
          IProjectStructure projectStru = AP.Deps.ObjectMgr.GetProjectStructure(projectHandle);
          // Each folder guid is looked up in the project structure and written as a Folder element
          // carrying the node's guid and its path from FolderHelp.GetFolderPath.
          IEnumerable<XElement> foldersElements =
            folders
            .Select(folderGuid => new { folderGuid, folderNode = projectStru.FindNode(folderGuid, true) })
            .Select(a => new { a, folderNameAttrib = new XAttribute(AttribNameObjectName, FolderHelp.GetFolderPath(a.folderNode)) })
            .Select(a => new { a, folderGuidAttrib = new XAttribute(AttribNameObjectGuid, a.a.folderNode.ObjectGuid) })
            .Select(a => new XElement(ElementNameFolder, a.folderGuidAttrib, a.a.folderNameAttrib));

          List<XElement> elements = new List<XElement>();
          elements.Add(new XElement(ElementNameObjects, objectsElements));
          elements.Add(new XElement(ElementNameModules, modulesElements));
          elements.Add(new XElement(ElementNameFolders, foldersElements));
          // The SafetyProjectFile element is optional. ParseXml returns null when it is absent,
          // which is how a cleared state reads back.
          if (safetyProjectFile != null)
          {
            elements.Add(SafetyProjectXml.ToXmlElement(safetyProjectFile));
          }

          XDocument docOut = new XDocument(
            new XElement(ElementNameObjectsImported, elements)
            );

          docOut.Save(memoryStream);
          // Saving leaves the stream position at the end, so it is rewound and the entry is read
          // from the start of the written document.
          memoryStream.Seek(0, SeekOrigin.Begin);

          AP.Deps.ObjectMgr.PutAuxiliaryFileEntry(projectHandle, AuxiliarFilename, memoryStream);
        }
      }

      /// <summary>
      /// Refills the three caller-owned lists from the auxiliary entry and returns the stored
      /// safety project file, or null when the entry or its SafetyProjectFile element is absent.
      /// Entries whose guid cannot be parsed, or whose object no longer exists in the project, are
      /// dropped.
      /// </summary>
      public static SafetyProjectFile LoadFromProject(
        int projectHandle,
        List<Guid> objectsImported,
        List<ObjectsImportedManager.ModuleInfo> modulesImported,
        List<Guid> foldersImported)
      {
        // Cleared first so that the lists are empty rather than stale when no auxiliary entry
        // exists and the method returns early.
        objectsImported.Clear();
        modulesImported.Clear();
        foldersImported.Clear();

        if (!AP.Deps.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, AuxiliarFilename))
          return null;

        using (StreamReader streamReader = new StreamReader(new MemoryStream()))
        {
          // The reader wraps an empty memory stream that this call fills; the following seek
          // rewinds it because writing leaves the position at the end.
          AP.Deps.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, AuxiliarFilename, streamReader.BaseStream);
          streamReader.BaseStream.Seek(0, SeekOrigin.Begin);

          XDocument xDocument = XDocument.Load(streamReader);

          XElement objectsImportedElement = xDocument.Element(ElementNameObjectsImported);

          // Liste der importierten Objekten
          foreach (XElement objectElement in objectsImportedElement.Element(ElementNameObjects).Elements(ElementNameObject))
          {
            String guidText = objectElement.Attribute(AttribNameObjectGuid).Value;
            Guid objectGuid = Guid.Empty;
            if (Guid.TryParse(guidText, out objectGuid)
              && AP.Deps.ObjectMgr.ExistsObject(projectHandle, objectGuid))
            {
              objectsImported.Add(objectGuid);
            }
          }

          // Liste der importierten Module
          foreach (XElement moduleElement in objectsImportedElement.Element(ElementNameModules).Elements(ElementNameModule))
          {
            // ConvertFrom returns null when the guid, rack number or slot fails to parse, so such
            // modules are skipped just like modules whose object was deleted.
            ObjectsImportedManager.ModuleInfo moduleImportedInfo = ObjectsImportedManager.ModuleInfo.ConvertFrom(moduleElement);
            if (moduleImportedInfo != null
              && AP.Deps.ObjectMgr.ExistsObject(projectHandle, moduleImportedInfo.ObjectGuid))
            {
              modulesImported.Add(moduleImportedInfo);
            }
          }

          // Liste der importierten Ordners
          XElement folders = objectsImportedElement.Element(ElementNameFolders);
          // Unlike Objects and Modules, the Folders element is allowed to be missing; then the
          // folder list stays empty.
          if (folders != null)
          {
            foreach (XElement folderElement in folders.Elements(ElementNameFolder))
            {
              Guid objectGuid = Guid.Empty;
              if (Guid.TryParse(folderElement.Attribute(AttribNameObjectGuid).Value, out objectGuid)
                && AP.Deps.ObjectMgr.ExistsObject(projectHandle, objectGuid))
              {
                foldersImported.Add(objectGuid);
              }
            }
          }

          // Reads the optional SafetyProjectFile child of the same root element.
          return SafetyProjectXml.ParseXml(objectsImportedElement);
        }
      }

      /// <summary>
      /// Writes Name and Type next to the guid, but LoadFromProject reads back only the Guid
      /// attribute.
      /// </summary>
      private static XElement CreateObjectElement(int projectHandle, Guid objectGuid)
      {
        IMetaObjectStub stub = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
        XElement el = new XElement(
          ElementNameObject,
          /* Guid      */ new XAttribute(AttribNameObjectGuid, objectGuid),
          /* Name      */ new XAttribute(AttribNameObjectName, stub.Name),
          /* Type      */ new XAttribute(AttribNameObjectType, stub.ObjectType.Name)
          );

        return el;
      }
    }

    // Infomrationsklasse für das importierte SCE-Projekt
    private static class SafetyProjectXml
    {
      private const String ElementNameSafetyProjectFile = "SafetyProjectFile";
      private const String AttribNameFullName = "FullName";
      private const String AttribNameLastWriteTime = "LastWriteTime";

      /// <summary>
      /// Returns null when the element is absent. The time is parsed with the invariant culture:
      /// AssumeUniversal treats a value without zone information as UTC, and AdjustToUniversal
      /// converts any offset to UTC, so the result is a UTC time.
      /// </summary>
      public static SafetyProjectFile ParseXml(XElement elementParent)
      {
        XElement elementSafetyProjectFile = elementParent.Element(ElementNameSafetyProjectFile);
        if (elementSafetyProjectFile != null)
        {
          String fullName = elementSafetyProjectFile.Attribute(AttribNameFullName).Value;
          DateTime lastWriteTimeUtc = DateTime.Parse(
            elementSafetyProjectFile.Attribute(AttribNameLastWriteTime).Value,
            CultureInfo.InvariantCulture,
            DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);

          return new SafetyProjectFile(fullName, lastWriteTimeUtc);
        }

        return null;
      }

      /// <summary>
      /// Inverse of ParseXml: one SafetyProjectFile element with the full name and the UTC write
      /// time as attributes, which SaveToProject appends to the root.
      /// </summary>
      public static XElement ToXmlElement(SafetyProjectFile safetyProjectFile)
      {
        return new XElement(
          ElementNameSafetyProjectFile,
          /* FullName      */ new XAttribute(AttribNameFullName, safetyProjectFile.FullName),
          /* LastWriteTime */ new XAttribute(AttribNameLastWriteTime, safetyProjectFile.LastWriteTimeUtc)
          );
      }
    }

    // Infomrationsklasse für ein importiertes Module
    private class ModuleInfo : IComparable<ObjectsImportedManager.ModuleInfo>
    {
      /// <summary>
      /// Names used for one Module entry inside the Modules element of the auxiliary file.
      /// </summary>
      private const String AttribNameObjectGuid = "Guid";
      private const String ElementNameModule = "Module";
      private const String AttribNameRackNum = "RackNum";
      private const String AttribNameRackSlot = "RackSlot";

      // Eindeutiger Identifizierer für das Device im Projekt.
      public Guid ObjectGuid { get; set; }

      // Nummer der Inbetriebnahme.
      public Int32 RackNum { get; set; }

      // Slot innerhalb der Inbetriebnahme.
      public Int32 RackSlot { get; set; }

      /// <summary>
      /// Returns null when the object no longer exists or is not a ModuleDataBase; Save relies on
      /// this to drop such guids from the module list.
      /// </summary>
      public static ObjectsImportedManager.ModuleInfo ConvertFrom(int projectHandle, Guid objectGuid)
      {
        if (AP.Deps.ObjectMgr.ExistsObject(projectHandle, objectGuid))
        {
          IMetaObjectStub stub = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
          return ConvertFrom(stub);
        }

        return null;
      }

      /// <summary>
      /// Records the module's current rack number and slot; OnBeforeCompile later compares these
      /// recorded values with the live configuration.
      /// </summary>
      public static ObjectsImportedManager.ModuleInfo ConvertFrom(IMetaObjectStub stub)
      {
        ModuleDataBase module = Configuration.FindDevice(stub) as ModuleDataBase;
        if (module != null)
        {
          return new ModuleInfo() { ObjectGuid = stub.ObjectGuid, RackNum = module.RackNum, RackSlot = module.RackSlot };
        }

        return null;
      }

      /// <summary>
      /// All three attributes must parse. The &amp;&amp; chain stops at the first failure and null
      /// is returned; for example, RackNum "abc" gives null even though the guid parsed.
      /// </summary>
      public static ObjectsImportedManager.ModuleInfo ConvertFrom(XElement moduleElement)
      {
        String guidText = moduleElement.Attribute(AttribNameObjectGuid).Value;
        String rackNumText = moduleElement.Attribute(AttribNameRackNum).Value;
        String rackSlotText = moduleElement.Attribute(AttribNameRackSlot).Value;

        Guid objectGuid = Guid.Empty;
        Int32 rackNum = 0;
        Int32 rackSlot = 0;

        Boolean isParsed =
          Guid.TryParse(guidText, out objectGuid)
          && Int32.TryParse(rackNumText, out rackNum)
          && Int32.TryParse(rackSlotText, out rackSlot);

        if (isParsed)
        {
          return new ModuleInfo() { ObjectGuid = objectGuid, RackNum = rackNum, RackSlot = rackSlot };
        }

        return null;
      }

      public XElement ConvertToXml()
      {
        XElement el = new XElement(
          ElementNameModule,
          /* Guid     */ new XAttribute(AttribNameObjectGuid, ObjectGuid),
          /* RackNum  */ new XAttribute(AttribNameRackNum, RackNum),
          /* RackSlot */ new XAttribute(AttribNameRackSlot, RackSlot)
          );

        return el;
      }

      public Int32 CompareTo(ObjectsImportedManager.ModuleInfo other)
      {
        // Orders by guid only, so two entries with the same guid but different rack positions
        // compare as equal.
        return this.ObjectGuid.CompareTo(other.ObjectGuid);
      }
    }

    /// <summary>
    /// Set by the first constructed instance only; later instances leave it unchanged.
    /// DeleteSafetyObjectsImported works through this property rather than through its own
    /// instance.
    /// </summary>
    public static ObjectsImportedManager Instance { get; private set; }

    /// <summary>
    /// ObjectsImportedManager-Konstruktor
    /// </summary>
    public ObjectsImportedManager()
    {
      // Subscriptions to object-manager, project and compile events are made later in
      // OnAllSystemInstancesCreated, not here.
      ComponentManager.Singleton.AllSystemInstancesCreated += new EventHandler(this.OnAllSystemInstancesCreated);

      if (ObjectsImportedManager.Instance == null)
      {
        ObjectsImportedManager.Instance = this;
      }
    }

    // true - Es wird gerade ein SCS-Projekt importiert.
    public Boolean IsImportingSafetyProject { get; set; }

    // Es sind Objekte importiert.
    public Boolean AreObjectsImported
    {
      get
      {
        // Reflects only the saved list, not guids queued by AddObject that have not yet been
        // saved.
        return this._objectsImportedList.Any();
      }
    }

    public SafetyProjectFile SafetyProjectFile { get; private set; }

    public void SuspendAll()
    {
      // Global switch read by IsSuspend. While it is set, the handlers let every operation
      // through, and IsObjectImported consults the pending list instead of the saved one.
      this._isSuspend = true;
    }

    public void ResumeAll()
    {
      this._isSuspend = false;
      // Resuming globally also discards the per-object suspensions made by Suspend.
      this._objectsSuspendedList.Clear();
    }

    // Ein Objekt vom Management aussetzen.
    public void Suspend(params Guid[] objectGuids)
    {
      // A null array and Guid.Empty entries are filtered out, but the same guid can be added more
      // than once.
      this._objectsSuspendedList.AddRange(GetValidObjectGuids(objectGuids));
    }

    // Ein Objekt wieder ins Management anmelden.
    public void Resume(params Guid[] objectGuids)
    {
      foreach (Guid objectGuid in GetValidObjectGuids(objectGuids))
      {
        // List.Remove drops only the first occurrence, so a guid suspended twice needs two Resume
        // calls before it is managed again.
        this._objectsSuspendedList.Remove(objectGuid);
      }
    }

    // Ermittelt, ob ein Objekt importiert wurde.
    public Boolean IsObjectImported(IMetaObjectStub stub)
    {
      return this.IsObjectImported(stub.ProjectHandle, stub.ObjectGuid);
    }

    // Ermittelt, ob ein Objekt importiert wurde.
    public Boolean IsObjectImported(IMetaObject metaObject)
    {
      return this.IsObjectImported(metaObject.ProjectHandle, metaObject.ObjectGuid);
    }

    // Ermittelt, ob ein Objekt importiert wurde.
    public Boolean IsObjectImported(int projectHandle, Guid objectGuid)
    {
      // Only objects of the project held in _projectHandle, set by Save or by opening a project,
      // can count as imported; any other handle gives false.
      if ((_projectHandle == projectHandle)
        && AP.Deps.ObjectMgr.ExistsObject(projectHandle, objectGuid))
      {
        // While suspended, the answer comes from the pending _objectsToAdd list instead of the
        // saved list. An object counts as imported if it or one of its ancestors is pending.
        if (this.IsSuspend(objectGuid))
        {
          if (this._objectsToAdd.Contains(objectGuid))
          {
            return true;
          }

          if (!AP.Deps.ObjectMgr.ExistsObject(projectHandle, objectGuid))
          {
            return false;
          }

          /* Prüfung der hierachischen struktur */
          IMetaObjectStub stub = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
          List<Guid> tempGuids = new List<Guid>();
          // Walks up parent by parent, collecting each ancestor. When an ancestor is pending, the
          // ancestors collected below it are queued too. Example: for object O with parent P and
          // pending grandparent G, tempGuids becomes [P, G], AddObjects queues only P, and true is
          // returned. Reaching the root without a match falls through to false.
          while (stub.ParentObjectGuid != Guid.Empty)
          {
            tempGuids.Add(stub.ParentObjectGuid);
            if (this._objectsToAdd.Contains(stub.ParentObjectGuid))
            {
              // Nur das Objekt, welches der Vater ist, muss schon importiert worden sein; aber nicht seine Vorväter
              this.AddObjects(tempGuids.Take(tempGuids.Count - 1));
              return true;
            }

            stub = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, stub.ParentObjectGuid);
          }
        }
        else
        {
          return this._objectsImportedList.Contains(objectGuid);
        }
      }

      return false;
    }

    // Das Objekt auflisten
    public void AddObject(Guid objectGuid)
    {
      // Only queues the guid, and duplicates are allowed since Save removes them with Distinct.
      // Outside suspension the guards ignore the guid until Save persists it.
      this._objectsToAdd.Add(objectGuid);
    }

    // Die Objekte auflisten
    public void AddObjects(IEnumerable<Guid> objectsGuids)
    {
      foreach (Guid objectGuid in objectsGuids)
      {
        this.AddObject(objectGuid);
      }
    }

    /// <summary>
    /// Save turns queued module guids into ModuleInfo records and drops any that do not resolve to
    /// a ModuleDataBase.
    /// </summary>
    public void AddModule(Guid moduleGuid)
    {
      this._modulesToAdd.Add(moduleGuid);
    }

    /// <summary>
    /// Save stores queued folders as given, without an existence check.
    /// </summary>
    public void AddFolder(Guid folderGuid)
    {
      this._foldersToAdd.Add(folderGuid);
    }

    // Löscht alle importierten Objekte.
    public void DeleteSafetyObjectsImported()
    {
      // The cache flush runs in finally, so objects already changed are saved even when the
      // removal throws.
      IObjectsModifyingManager objModifier = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IObjectsModifyingManager>();
      try
      {
        ObjectsImportedManager.Instance.RemoveAllObjectsImported();
      }
      finally
      {
        objModifier.SaveAllObjectsInCache();
      }
    }

    // Speichert die Informationen in die P&F.
    public void Save(int projectHandle, FileInfo safetyProjectFileInfo)
    {
      // Auflisten alle VatterObjekte und alle Childs
      IEnumerable<Guid> objectsGuids = this._objectsToAdd
        .Where(objectGuid => AP.Deps.ObjectMgr.ExistsObject(projectHandle, objectGuid))
        .SelectMany(
          objectGuid => ObjectHelper.GetDescendants(projectHandle, objectGuid, true),
          (objectGuid, stub) => stub.ObjectGuid);
      // Each pending object that still exists is expanded via ObjectHelper.GetDescendants, and
      // Distinct removes overlaps, such as a queued object that is also a descendant of another
      // queued object. The query is deferred and runs at the AddRange below.
      IEnumerable<Guid> objectsGuidsDistinct = objectsGuids.Distinct();

      // From here on, the guards and IsObjectImported apply to this project.
      _projectHandle = projectHandle;

      // Module auflisten
      var modulesInfo = this._modulesToAdd
        .Select(moduleGuid => new { moduleGuid, info = ObjectsImportedManager.ModuleInfo.ConvertFrom(projectHandle, moduleGuid) })
        .Where(a => a.info != null)
        .Select(a => a.info);
      // Save replaces the saved lists rather than merging into them, so objects saved by an
      // earlier call are no longer guarded unless they are queued again.
      this._modulesImportedList.Clear();
      this._modulesImportedList.AddRange(modulesInfo);

      // Ordner
      this._foldersImportedList.Clear();
      this._foldersImportedList.AddRange(this._foldersToAdd);

      // Objekte auflisten
      this._objectsImportedList.Clear();
      this._objectsImportedList.AddRange(objectsGuidsDistinct);

      this.SafetyProjectFile = new SafetyProjectFile(safetyProjectFileInfo);

      AuxiliaryFile.SaveToProject(
        projectHandle,
        _objectsImportedList,
        _modulesImportedList,
        _foldersImportedList,
        this.SafetyProjectFile);

      // The pending lists are emptied only after the auxiliary entry is written, so the next
      // import queues from nothing.
      this._objectsToAdd.Clear();
      this._modulesToAdd.Clear();
      this._foldersToAdd.Clear();
    }

    // Änderbares Objekt erhalten.
    public IMetaObject GetObjectToModify(int projectHandle, Guid objectGuid)
    {
      // Ereignis vorübergehend abmelden
      try
      {
        // The manager's own handler is detached so that this request is not cancelled for an
        // imported object; finally re-attaches it even when GetObjectToModify throws.
        AP.Deps.ObjectMgr.ObjectModificationRequested -= this.OnObjectModificationRequested;

        return AP.Deps.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
      }
      // Wiederherstellung
      finally
      {
        AP.Deps.ObjectMgr.ObjectModificationRequested += this.OnObjectModificationRequested;
      }
    }

    public IMetaObject GetObjectToModify(IMetaObjectStub stub)
    {
      return this.GetObjectToModify(stub.ProjectHandle, stub.ObjectGuid);
    }

    public IMetaObject GetObjectToModify(IMetaObject metaObject)
    {
      // Returns the modifiable instance fetched again by handle and guid, not the object that was
      // passed in.
      metaObject = this.GetObjectToModify(metaObject.ProjectHandle, metaObject.ObjectGuid);
      return metaObject;
    }

    // Entfernt alle Objekte, Ordners und Module
    public void RemoveAllObjectsImported()
    {
      // Copies are taken because ClearObjectsList empties the lists. Clearing first also makes
      // IsObjectImported return false, so OnObjectRemoving does not cancel the removals below.
      List<Guid> objectGuids = this._objectsImportedList.ToList();
      List<Guid> folderGuids = this._foldersImportedList.ToList();
      // Folders are processed in the reverse of their recorded order, and a folder is removed only
      // if it has no child nodes left after the objects are gone.
      folderGuids.Reverse(); // Liste umdrehen

      // Besides emptying the lists, this writes an empty auxiliary entry for _projectHandle.
      this.ClearObjectsList();

      foreach (Guid objectGuid in objectGuids)
      {
        // Unwichtig, ob das Objekt wirklich gelöscht wird, da es sein kann, dass das Objekt mehrfach importiert wurde.
        if (AP.Deps.ObjectMgr.ExistsObject(this._projectHandle, objectGuid))
        {
          AP.Deps.ObjectMgr.RemoveObject(this._projectHandle, objectGuid);
        }
      }

      IProjectStructure projectStru = AP.Deps.ObjectMgr.GetProjectStructure(this._projectHandle);
      foreach (Guid folderGuid in folderGuids)
      {
        IPSNode folderNode = projectStru.FindNode(folderGuid, true);
        if (folderNode != null)
        {
          if (!folderNode.GetNodes().Any()) // Wenn der Ordner leer ist ...
          {
            folderNode.Remove();
          }
        }
      }
    }

    /// <summary>
    /// Null becomes an empty sequence and Guid.Empty entries are dropped. The result is lazy and is
    /// enumerated by the caller.
    /// </summary>
    private static IEnumerable<Guid> GetValidObjectGuids(IEnumerable<Guid> objectGuids)
    {
      IEnumerable<Guid> validObjectGuids = (objectGuids ?? Enumerable.Empty<Guid>())
        .Where(objectGuid => (objectGuid != Guid.Empty));
      return validObjectGuids;
    }

    /// <summary>
    /// True for a device whose categories include classIdTargetSafety or whose identification id
    /// equals NX3810.DeviceIdentificationId; any object that is not an IDeviceObject gives false.
    /// </summary>
    private static Boolean IsSafetyRelatedDevice(IObject obj)
    {
      IDeviceObject deviceObj = obj as IDeviceObject;
      if (deviceObj != null)
      {
        // IEC-Architektur und Safety-Architektur oder nur Safety-Architektur (Tango)
        const Int32 classIdTargetSafety = 101036;
        Boolean isIdenticalToDevice = (Array.IndexOf(deviceObj.DeviceInfo.Categories, classIdTargetSafety) >= 0); // Safety-Architektur

        // NX3810 - Safety-Mastermodul
        Boolean isNX3810 = (deviceObj.DeviceIdentification.Id == NX3810.DeviceIdentificationId);

        // Man kann nicht hinzufügen, wenn das Safety-Device haben möchte.
        return isNX3810 || isIdenticalToDevice;
      }

      return false;
    }

    private Boolean IsSuspend(Guid objectGuid)
    {
      // True for every guid while the global switch is on; otherwise true only for guids in the
      // suspension list.
      return this._isSuspend || this._objectsSuspendedList.Contains(objectGuid);
    }

    private void ClearObjectsList()
    {
      // Both the pending and the saved lists are emptied and the safety project file is reset
      // before the empty state is persisted.
      this._modulesImportedList.Clear();
      this._foldersImportedList.Clear();
      this._objectsImportedList.Clear();
      this._objectsToAdd.Clear();
      this._modulesToAdd.Clear();
      this._foldersToAdd.Clear();

      this.SafetyProjectFile = null;
      AuxiliaryFile.SaveToProject(
        _projectHandle,
        Enumerable.Empty<Guid>(),
        Enumerable.Empty<ObjectsImportedManager.ModuleInfo>(),
        Enumerable.Empty<Guid>(),
        null);
    }

    // Alle System-Instanzen sind erstellt.
    private void OnAllSystemInstancesCreated(object sender, EventArgs e)
    {
      // Both object-manager events are cancelable; the handlers reject edits and removals of
      // imported objects through e.Cancel. OnBeforeCompile checks module positions.
      AP.Deps.ObjectMgr.ObjectModificationRequested += new ObjectCancelEventHandler(this.OnObjectModificationRequested);
      AP.Deps.ObjectMgr.ObjectRemoving += new ObjectCancelEventHandler(this.OnObjectRemoving);
      AP.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(this.OnPrimaryProjectSwitched);

      AP.Deps.EventMgr.BeforeCompile += new CompileEventHandler(this.OnBeforeCompile);
    }

    private void OnBeforeCompile(
      object sender,
      CompileEventArgs e)
    {
      // Reports an error for each saved module whose live rack number or slot differs from the
      // values recorded at Save; modules that can no longer be found are skipped. Example:
      // recorded RackNum 1 and RackSlot 3, now slot 4, gives an error with 3 as the argument.
      foreach (ObjectsImportedManager.ModuleInfo moduleInfo in _modulesImportedList)
      {
        ModuleDataBase module = Configuration.FindDevice(moduleInfo.ObjectGuid, _projectHandle) as ModuleDataBase;
        if (module != null)
        {
          if ((module.RackNum != moduleInfo.RackNum)
            || (module.RackSlot != moduleInfo.RackSlot))
          {
            // Error: Das Modul {0} kann nicht bewegt werden.
            CompilationMessageStore.AddMessage(
              _projectHandle,
              moduleInfo.ObjectGuid,
              PELTELOR.ElreVia.Core.Messages.Severity.Error,
              Strings.ObjectsImportedManager_CanNotMoveModuleErrorMessage,
              moduleInfo.RackSlot);
          }
        }
      }
    }

    // Primäres Projekt von ElreVia wird gewechselt, entweder ein Projekt geöffnet oder wird geschlossen.
    private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
    {
      // Only open and close transitions are handled; switching directly from one project to
      // another matches neither branch. On close the saved lists are emptied, while the pending
      // and suspension lists are left as they are.
      if ((oldProject != null) && (newProject == null))
      {
        // Das Projekt wurde geschlossen.
        this._projectHandle = -1;

        this._objectsImportedList.Clear();
        this._modulesImportedList.Clear();
        this._foldersImportedList.Clear();
      }
      else if ((oldProject == null) && (newProject != null))
      {
        // Neues Projekt wird geöffnet ...
        IStructuredView6 structuredView =
          (IStructuredView6)AP.Deps.ObjectMgr.GetStructuredView(
            newProject.Handle, ObjectGuids.DeviceNavigatorFacotoryGuid
            );
        // Paste and drag checks for the opened project run through OnNodeAdding on its device
        // navigator view.
        structuredView.NodeAdding += new EventHandler<SVNodeAddingEventArgs>(OnNodeAdding);

        this._projectHandle = newProject.Handle;
        // Restores the saved state and the safety project file from the auxiliary entry of the
        // opened project.
        this.SafetyProjectFile = AuxiliaryFile.LoadFromProject(newProject.Handle, this._objectsImportedList, this._modulesImportedList, this._foldersImportedList);
      }
    }

    // Ein Objekt wird modifiziert.
    private void OnObjectModificationRequested(object sender, ObjectCancelEventArgs e)
    {
      // Das SCS-Projekt-Management ist ausgesetzt.
      if (this.IsSuspend(e.ObjectGuid))
      {
        return;
      }

      // Wenn das SCS-Projekt-Management im Projekt RCN1 die Änderung eines importierten OBjektes erhält, dann
      // muss es im Projekt RCN2, gelöscht und wieder hinzugefügt werden.
      if (this.IsObjectImported(e.ProjectHandle, e.ObjectGuid))
      {
        // Objects for which DeviceHelper.IsSafetyCpuDevice is true may still be modified; for any
        // other imported object, the modification is cancelled with an exception naming it.
        IMetaObjectStub stub = AP.Deps.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

        // Ausnahme für die Safety-Steuerung
        if (!DeviceHelper.IsSafetyCpuDevice(stub))
        {
          e.Cancel(ObjectsImportedException.CreateCanNotEditException(stub.Name));
        }
      }
    }

    // Wird ein Objekt gelöscht.
    private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
    {
      // Das SCS-Projekt-Management ist ausgesetzt.
      if (this.IsSuspend(e.ObjectGuid))
      {
        return;
      }

      // Wenn das SCS-Projekt-Management im Projekt RCN1 ein importiertes OBjekt löscht, dann muss es im Projekt RCN2,
      // das Löschen abmelden, da sonnst das SCS-Projekt sich nicht wieder importieren kann.
      if (this.IsObjectImported(e.ProjectHandle, e.ObjectGuid))
      {
        // Unlike modification, removal has no exemption: every imported object that is not
        // suspended is protected.
        IMetaObjectStub stub = AP.Deps.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
        e.Cancel(ObjectsImportedException.CreateCanNotRemoveException(stub.Name));
      }
    }

    /// <summary>
    ///  EventHandler for _NodeAdding event of StructuredView2; checks whether adding the node is allowed
    /// </summary>
    /// <param name="sender">
    ///  sender of the event
    /// </param>
    /// <param name="e">
    ///  additional informations of the event
    /// </param>
    private void OnNodeAdding(object sender, SVNodeAddingEventArgs e)
    {
      // Das SCS-Projekt-Management ist für dieses Objekt ausgesetzt.
      if ((e.PastedObject != null) && this.IsSuspend(e.PastedObject.ObjectGuid))
      {
        return;
      }

      IPastedObject pastedObject = e.PastedObject;
      if (pastedObject != null)
      {
        // Stellt das SCS-Projekt-Management fest, dass in ein importiertes Objekt ein Objekt geschoben wird, wird dieser
        // Vorgang abgelehnt, da sonst das SCS-Projekt sich nicht mehr importieren kann.
        if (this.IsObjectImported(e.ProjectHandle, e.ParentObjectGuid))
        {
          throw ObjectsImportedException.CreateCanNotAddException(pastedObject.Name);
        }

        // Stellt das SCS-Projekt-Management fest, dass ein Objekt in ein anderes Projekt gezogen bzw. kopiert wird oder
        // wenn es ein Safety-Device ist, dann wird dieser Vorgang
        // abgelehnt, da sonst das SCS-Projekt auf einem anderen Hardware-Aufbau abviert.
        Boolean isPastedFromImported = this.IsObjectImported(e.ProjectHandle, pastedObject.OldObjectGuid);
        Boolean isEclip = ObjectsImportedManager.IsSafetyRelatedDevice(pastedObject.Object);
        if (isPastedFromImported || isEclip)
        {
          throw ObjectsImportedException.CreateCanNotPasteException(pastedObject.Name);
        }
      }
    }

    //Die komplett importierten Objekte speichern
    private readonly List<Guid> _objectsSuspendedList = new List<Guid>();

    /// <summary>
    /// Saved state: restored when a project is opened, replaced by Save and cleared when the
    /// project is closed.
    /// </summary>
    private readonly List<Guid> _objectsImportedList = new List<Guid>();
    private readonly List<ObjectsImportedManager.ModuleInfo> _modulesImportedList = new List<ModuleInfo>();
    private readonly List<Guid> _foldersImportedList = new List<Guid>();
    /// <summary>
    /// Pending guids queued by AddObject, AddModule and AddFolder and consumed by Save.
    /// </summary>
    private readonly List<Guid> _objectsToAdd = new List<Guid>();
    private readonly List<Guid> _modulesToAdd = new List<Guid>();
    private readonly List<Guid> _foldersToAdd = new List<Guid>();

    /// <summary>
    /// Handle of the project the saved state belongs to; it is set to -1 when a project is closed.
    /// </summary>
    private Int32 _projectHandle = 0;
    private Boolean _isSuspend = false;
  }
}
