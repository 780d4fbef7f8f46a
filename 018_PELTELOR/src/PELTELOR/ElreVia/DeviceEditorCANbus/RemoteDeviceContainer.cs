using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CANopenCommon;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
  /// <summary>
  /// Helper class to get and save the metaobjects of a remote device.
  /// </summary>
  internal class RemoteDeviceContainer
  {
    /// <summary>
    /// The device metaobject.
    /// </summary>
    public IMetaObject MetaDevice { get; private set; }

    /// <summary>
    /// The module metaobjects.
    /// </summary>
    public List<IMetaObject> MetaModuleList { get; } = new List<IMetaObject>();

    private readonly int _projectHandle;
    private Guid _objectGuid;

    /// <summary>
    /// Initializes a new instance of the <see cref="RemoteDeviceContainer"/> class.
    /// </summary>
    /// <param name="projectHandle">The project handle.</param>
    /// <param name="objectGuid">The object unique identifier.</param>
    /// <param name="toModify">If true, MetaObjects are opened with <see cref="IObjectManager.GetObjectToModify(int, Guid)"/>, 
    /// otherwise <see cref="IObjectManager.GetObjectToRead(int, Guid)"/>.</param>
    public RemoteDeviceContainer(int projectHandle, Guid objectGuid, bool toModify)
    {
      // When the object is not a CANopen slave the constructor returns early, leaving MetaDevice
      // null and MetaModuleList empty; SetObject then does nothing.
      if (IsCanopenSlave(projectHandle, objectGuid) == false)
      {
        return;
      }

      _projectHandle = projectHandle;
      _objectGuid = objectGuid;


      GetSlave(toModify);
    }

    /// <summary>
    /// Sets the object.
    /// </summary>
    /// <param name="commit">if set to <c>true</c> [commit].</param>
    public void SetObject(bool commit = true)
    {
      // Releases every object opened for modify, then drops all references so a second call writes
      // nothing twice.
      if (MetaDevice != null){
        if (MetaDevice.IsToModify)
        {
          APEnvironment.ObjectMgr.SetObject(MetaDevice, commit);
        }
      }
      foreach (IMetaObject meta in MetaModuleList)
      {
        if (meta.IsToModify)
        {
          APEnvironment.ObjectMgr.SetObject(meta, commit);
        }
      }
      // After this call the container holds no objects; a caller needs a new container to reopen
      // them.
      MetaDevice = null;
      MetaModuleList.Clear();
    }

    /// <summary>
    /// Opens the device and, for a modular CAN device, each CANopen module below it, all in the
    /// same read or modify mode.
    /// </summary>
    private void GetSlave(bool toModify)
    {
      try
      {
        // The device must be opened before its sub objects are listed, since the module guids come
        // from its device object.
        MetaDevice = GetMetaObject(_projectHandle, _objectGuid, toModify);
        IDeviceObject device = MetaDevice.GetDeviceObject();
        if (CANHelper.IsModularCANDevice(device) == false)
        {
          return;
        }

        foreach (Guid objectGuid in device.MetaObject.SubObjectGuids)
        {
          // Sub objects that are not CANopen modules are skipped, so MetaModuleList holds only
          // modules.
          if (IsCanopenModule(_projectHandle, objectGuid) == false)
          {
            continue;
          }

          MetaModuleList.Add(GetMetaObject(_projectHandle, objectGuid, toModify));
        }
      }
      catch
      {
        // On any failure the objects already opened are released without commit before the
        // exception is passed on, so none stays open for modify.
        SetObject(false);
        throw;
      }
    }

    private static IMetaObject GetMetaObject(int projectHandle, Guid objectGuid, bool toModify)
    {
      if (toModify == false)
      {
        return APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
      }
      return APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
    }

    /// <summary>
    /// Uses a stub so the type check does not open the full object.
    /// </summary>
    private static bool IsCanopenSlave(int projectHandle, Guid objectGuid)
    {
      IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
      return CANHelper.IsCANopenSlave(meta);
    }

    private static bool IsCanopenModule(int projectHandle, Guid objectGuid)
    {
      IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
      return CANHelper.IsCANopenModule(meta);
    }
  }
}
