/*
 * Reads the child objects of a device into a list of RemoteModules records sorted by module
 * number, for use by subclasses of SubModuleHelper. LoadSubModules fills the protected Modules
 * list through the project's object manager. The count property and GetSubModule then read that
 * cached list by position.
 */
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class SubModuleHelper
    {

        #region member
        protected ArrayList Modules { get; private set; }

        public int GetSubModuleCount
        {
             get
            { 
                // Reports 0 before LoadSubModules has built the list.
                if(Modules != null)
                    return Modules.Count;
                else
                return 0;
            }
        }

        public RemoteModules GetSubModule(int iIndex)
        {
            // Throws if the list has not been loaded yet or the index is out of range.
            return Modules[iIndex] as RemoteModules;
        }

        #endregion

        #region private method
        /// <summary>
        /// Comparer
        /// </summary>
        private class Comparer : IComparer
        {
            public int Compare(Object x, Object y)
            {
                RemoteModules objectToBeCompared = (RemoteModules)x;
                RemoteModules comporesObject = (RemoteModules)y;

                // Sorts ascending by module number. A null on either side returns 1.
                if (objectToBeCompared != null && comporesObject != null)
                {
                    if (objectToBeCompared.uiModuleNumber == comporesObject.uiModuleNumber)
                        return 0;
                    else if (objectToBeCompared.uiModuleNumber < comporesObject.uiModuleNumber)
                        return -1;
                    else
                        return 1;
                }
                return 1;
            }
        }
        #endregion


        #region internal Metohds

        protected void LoadSubModules(IDeviceObject device)
        {
            IMetaObject metaObj = device.MetaObject;
            if (null == metaObj)
                return;
            // Skips rebuilding only when the cached count equals the number of children. A list
            // that left out children which are not devices is therefore rebuilt on every call.
            if (Modules != null && Modules.Count == metaObj.SubObjectGuids.Length)
                return;

            Modules = new ArrayList();
            for (int iIndex = 0; iIndex < metaObj.SubObjectGuids.Length; ++iIndex)
            {
                RemoteModules module = new RemoteModules();
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle, metaObj.SubObjectGuids[iIndex]);
                IDeviceObject deviceObject = DeviceObjectHelper.GetDeviceObject(metaObject);
                // Children that do not resolve to a device object get no entry.
                if (deviceObject != null)
                {
                    IModuleIdentification modulIdent = (IModuleIdentification)deviceObject.DeviceIdentification;
                    module.stModuleName = deviceObject.DeviceInfo.Name;
                    module.stModuleVendor = deviceObject.DeviceInfo.Vendor;
                    // If the ID does not parse, TryParse leaves 0, and the increment below turns
                    // it into 1. For example, "5" is stored as 6.
                    uint.TryParse(modulIdent.ModuleId,out module.uiModuleID);
                    module.uiModuleID++;
                    module.uiModuleNumber = (uint)(metaObject.Index);
                    module.stConfigName = metaObject.Name;
                    // The project handle is taken from the parent, while the GUID identifies the
                    // child.
                    module.iProjectHandle = metaObj.ProjectHandle;
                    module.guidObject = metaObj.SubObjectGuids[iIndex];
                    Modules.Add(module);
                }
            }
            // Sorting makes the positions used by GetSubModule follow the module numbers rather
            // than the order of the children.
            Modules.Sort(new Comparer());

        }
        #endregion

    }

    #region Helper Class
    public class RemoteModules
    {

        #region public member
        public string stModuleName;                           // Module name of module
        public string stModuleVendor;                         // Vendor Name of Module
        public uint uiModuleID;                               // ModuleID of Module
        public uint uiModuleNumber;              
        public string stConfigName;                           // ConfigName of Module
        public int iProjectHandle;
        public Guid guidObject;
        #endregion

    } 
    #endregion
}
