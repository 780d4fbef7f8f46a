/*
 * Finds, caches, extracts and removes the SCD external files of an application. A file counts as
 * an SCD when it is an IExternalFileObject4 whose path's file name, minus extension, parses as a
 * GUID. It belongs to this client when that GUID also equals the one GetSCDName returns for the
 * stub. The lookup stores its match in SCDExternalFileObject, which RemoveExternalFileByCache and
 * GetTemporaryScdFile read later, so the cache must be loaded before they are called.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ExternalFileObject;
using CodeObject;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace MMS.Client.Files
{
  [TypeGuid("{9078072C-294C-4457-AC98-32295B80B028}")]
  public class SCDProvider : SCD.ISCDProvider
  {
    public IExternalFileObject4 SCDExternalFileObject
    {
      get;
      set;
    }

    public void RemoveExternalFileByCache()
    {
      if (SCDExternalFileObject == null)
      {
        return;
      }

      var externalFileGuid = SCDExternalFileObject.MetaObject.ObjectGuid;
      RemoveExternalFile(externalFileGuid);
    }

    public void RemoveExternalFile(Guid externalFileGuid)
    {
      int primaryProjectHandle = AP.Deps.Engine.Projects.PrimaryProject.Handle;
      if (AP.Deps.ObjectMgr.ExistsObject(primaryProjectHandle, externalFileGuid))
      {
        AP.Deps.ObjectMgr.RemoveObject(primaryProjectHandle, externalFileGuid);
      }
    }

    /// <summary>
    /// The stored file data is read as a zip archive, and the first entry whose full name ends in
    /// "scd", ignoring case, is copied into a new temporary file whose path is returned.
    /// </summary>
    public string GetTemporaryScdFile()
    {
      var scdData = AP.Deps.SCDProvider.SCDExternalFileObject.FileReference.GetPhysicalData();
      var tmpScd = Path.GetTempFileName();

      using (var stream = new MemoryStream(scdData))
      using (var archive = new ZipArchive(stream, ZipArchiveMode.Read))
      using (var entryStream = archive.Entries.FirstOrDefault(e => e.FullName.EndsWith("scd", StringComparison.OrdinalIgnoreCase)).Open())
      using (var fileStream = new FileStream(tmpScd, FileMode.Truncate))
      {
        entryStream.CopyTo(fileStream);
      }

      return tmpScd;
    }

    public void LoadScdExternalFile(IMetaObjectStub referenceStub)
    {
      // Clearing the cache first means it stays null when the application is not found or has no
      // matching file.
      SCDExternalFileObject = null;

      var appStub = Finder.GetApplicationFrom(referenceStub);
      if (appStub == null)
      {
        return;
      }

      foreach (var externalFileStub in appStub.GetChildren<IExternalFileObject4>())
      {
        // GetExternalFile caches the match as a side effect, so breaking here keeps the first
        // matching child.
        if (GetExternalFile(externalFileStub) != null)
        {
          break;
        }
      }
    }

    public IEnumerable<IExternalFileObject4> GetScdExternalFiles(IMetaObjectStub appStub)
    {
      // The query is lazy: GetExternalFile runs and overwrites SCDExternalFileObject only as the
      // result is enumerated, so the cache ends up holding the last match enumerated.
      return GetAllSCDExternalFiles(appStub)
          .Select(externalFileStub => new { stub = externalFileStub, externalFileObj = GetExternalFile(externalFileStub) })
          .Where(b => b.externalFileObj != null)
          .Select(b => b.externalFileObj);
    }

    public IEnumerable<IMetaObjectStub> GetAllSCDExternalFiles(IMetaObjectStub appStub)
    {
      return appStub
          .GetChildren<IExternalFileObject>()
          .Where(externalFileStub => IsSCDExternalFile(externalFileStub));
    }

    public bool IsSCDExternalFile(IMetaObjectStub externalFileStub)
    {
      return TryGetExternalFileGuid(externalFileStub, out _);
    }

    public bool IsSCDExternalFileFromMmsClient(IMetaObjectStub externalFileStub)
    {
      if (!TryGetExternalFileGuid(externalFileStub, out var externalFileGuid))
      {
        return false;
      }

      // An empty GUID from GetSCDName never matches, even for a file named with the empty GUID.
      var sclGuid = AP.Deps.GetSCDName.Execute(externalFileStub);
      return sclGuid != Guid.Empty && externalFileGuid.Equals(sclGuid);
    }

    public void RemoveOldSCDs(IMetaObjectStub referenceStub)
    {
      var appStub = Finder.GetApplicationFrom(referenceStub);
      // Every GUID-named SCD file of the application that differs from the client's current SCD
      // name is removed, so only the current one is kept.
      foreach (var externalFileStub in AP.Deps.SCDProvider.GetAllSCDExternalFiles(appStub))
      {
        if (!AP.Deps.SCDProvider.IsSCDExternalFileFromMmsClient(externalFileStub))
        {
          AP.Deps.SCDProvider.RemoveExternalFile(externalFileStub.ObjectGuid);
        }
      }
    }

    private bool TryGetExternalFileGuid(IMetaObjectStub externalFileStub, out Guid fileGuid)
    {
      fileGuid = Guid.Empty;
      if (externalFileStub == null || !typeof(IExternalFileObject4).IsAssignableFrom(externalFileStub.ObjectType))
      {
        return false;
      }

      var externalFileObj = externalFileStub.To<IExternalFileObject4>(false);
      if (externalFileObj == null || string.IsNullOrWhiteSpace(externalFileObj.Path))
      {
        return false;
      }

      // A path whose file name is a GUID followed by ".scd" yields that GUID. Any other file name
      // returns false and leaves fileGuid empty.
      return Guid.TryParse(Path.GetFileNameWithoutExtension(externalFileObj.Path), out fileGuid);
    }

    private IExternalFileObject4 GetExternalFile(IMetaObjectStub externalFileStub)
    {
      if (!IsSCDExternalFileFromMmsClient(externalFileStub))
      {
        return null;
      }

      SCDExternalFileObject = externalFileStub.To<IExternalFileObject4>(false);
      return SCDExternalFileObject;
    }
  }
}
