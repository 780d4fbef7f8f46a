/*
 * Helpers that navigate the project's object tree and module/connector tree for the Profibus
 * editor. GetHostStub climbs from any object to its topmost ancestor stub, and GetPLCGuid reduces
 * that to its Guid, or Guid.Empty when nothing is found. GetParentConnector takes one step up the
 * module tree, and GetPBMasterConnector repeats it across slave levels until it reaches a suitable
 * master connector. GetModuleChildConnector and CheckChildConnectorUsed look downward instead, for
 * a child connector that has a module plugged in.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
    internal class ConfigManager
    {
        internal static Guid GetPLCGuid(IDeviceManagerInfo masterInfo)
        {
            return GetPLCGuid(masterInfo.ProjectHandle, masterInfo.ObjectGuid);
        }

        internal static Guid GetPLCGuid(Int32 projectHandle, Guid objectGuid)
        {
            IMetaObjectStub objectStub = GetHostStub(projectHandle, objectGuid);
            if (objectStub != null)
            {
                return objectStub.ObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Returns null for an empty Guid or for an object that does not exist in the project.
        /// Otherwise it follows ParentObjectGuid until that is empty, so the result is the root of
        /// the chain: a chain A → B → C, where C has no parent, returns C.
        /// </summary>
        internal static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
        {
            if (ObjectGuid != Guid.Empty)
            {
                if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
                {
                    IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
                    while (objectStub.ParentObjectGuid != Guid.Empty)
                    {
                        objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectStub.ParentObjectGuid);
                    }
                    return objectStub;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches for a used child connector of the module.
        /// </summary>
        /// <param name="moduleInfo">The module.</param>
        /// <returns>Used child connector or null.</returns>
        internal IConnector GetModuleChildConnector(IDeviceManagerInfo moduleInfo)
        {
            // Only connectors of type DpModuleSlave in the child role are tested, and the first
            // used one in enumeration order is returned.
            foreach (IConnector con in moduleInfo.FindConnectors(ModuleTypeIds.DpModuleSlave, ConnectorRole.Child))
            {
                if (CheckChildConnectorUsed(con))
                {
                    return con;
                }
            }

            return null;
        }

        internal static Boolean CheckChildConnectorUsed(IConnector con)
        {
            foreach (IAdapter ada in con.Adapters)
            {
                // A connector counts as used when any slot adapter holds at least one module whose
                // first Guid is not empty; other adapter kinds are ignored.
                if ((ada is ISlotAdapter) && (ada.Modules.Length > 0) && (ada.Modules[0] != Guid.Empty))
                {
                    return true;
                }
            }

            return false;
        }

        internal static IConnector GetPBMasterConnector(IConnector con)
        {
            IConnector2 parentConnector = GetParentConnector(con) as IConnector2;
            // Slave levels are climbed through, and so is a master whose driver info lacks
            // required libraries. Any other module type, or a missing parent, ends the search with
            // null.
            while (parentConnector != null)
            {
                if (parentConnector.ModuleType == ModuleTypeIds.DpMaster)
                {
                    IDriverInfo8 fbDrvInfo = parentConnector.DriverInfo as IDriverInfo8;
                    if ((fbDrvInfo != null) && fbDrvInfo.RequiredLibs != null)
                    {
                        return parentConnector;
                    }

                    parentConnector = GetParentConnector(parentConnector) as IConnector2;
                }
                else if (parentConnector.ModuleType == ModuleTypeIds.DpSlave)
                {
                    parentConnector = GetParentConnector(parentConnector) as IConnector2;
                }
                else
                {
                    break;
                }
            }

            return null;
        }

        internal static IConnector GetParentConnector(IConnector connector)
        {
            // The using blocks dispose the iterator and the editor helper even on the early
            // return. The result is null when there is no parent or when the parent is not a
            // connector.
            using (IIoModuleIterator modIterator = (connector as IConnector5).CreateModuleIterator())
            {
                if (modIterator.MoveToParent() && modIterator.Current.IsConnector)
                {
                    using (IIoModuleEditorHelper editorHelper = modIterator.Current.CreateEditorHelper())
                    {
                        return editorHelper.GetConnector(false);
                    }
                }
            }

            return null;
        }
    }
}
