using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceEditorProfibus.Data;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Groups
{
    /// <summary>
    /// Drives the sync/freeze group dialog of a DP master, or of one of its slaves: it lists the
    /// eight groups of the bus and the master's slaves, keeps which group is selected, and writes
    /// the group membership (Group_Ident) and the sync and freeze bits of the station status of
    /// every changed slave back into its parameters.
    /// </summary>
    internal class GroupController
    {
        private const int GROUP_COUNT = 8;

        private readonly IConnectorEditor _editor;
        private readonly List<ProfibusGroup> _groups = new List<ProfibusGroup>();
        private readonly Dictionary<Guid, SlaveConfig> _changedSlaves = new Dictionary<Guid, SlaveConfig>();
        private int _nProjectHandle;

        internal GroupController(IConnectorEditor editor)
        {
            _editor = editor;
            for (int i = 0; i < GROUP_COUNT; i++)
            {
                ProfibusGroup group = new ProfibusGroup();
                group.index = i;
                group.groupNumber = (byte)(1 << i);
                group.groupName = string.Format("Group {0}", i + 1);
                _groups.Add(group);
            }
        }

        internal GroupForm View { get; set; }

        /// <summary>True when the dialog was opened from the master, false from a slave.</summary>
        internal bool isMaster { get; private set; }

        /// <summary>The bit of the selected group in Group_Ident; 0 while no group is selected.</summary>
        internal byte CurrentGroup { get; private set; }

        internal List<ProfibusGroup> Groups
        {
            get { return _groups; }
        }

        internal void Load()
        {
            IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false);
            IDeviceObject device = _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            _nProjectHandle = device.MetaObject.ProjectHandle;
            isMaster = connector.ModuleType == ModuleTypeIds.DpMaster;
            IDeviceObject masterDevice = device;
            if (!isMaster)
            {
                IDeviceManagerInfo masterInfo = APEnvironment.DeviceMgr.GetParent(connector);
                masterDevice = masterInfo != null ? masterInfo.Object as IDeviceObject : null;
            }
            View.DisplayGroups(_groups);
            View.DisplaySlaves(new ProfibusData().LoadSlaves(masterDevice, false));
            if (!isMaster)
            {
                View.SelectSlave(device.MetaObject.ObjectGuid);
            }
        }

        internal void ChangeSelectedGroup(ProfibusGroup group)
        {
            CurrentGroup = group != null ? group.groupNumber : (byte)0;
            View.RefreshSlaveView();
        }

        internal void UpdatedSlave(SlaveConfig slave)
        {
            _changedSlaves[slave.guid] = slave;
        }

        internal GsdFile GetGSD(SlaveConfig slave)
        {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, slave.guid);
            IDeviceObject device = mo != null ? mo.Object as IDeviceObject : null;
            return device != null ? APEnvironment.ProfibusConfigController.GsdBuffer.GetGsd(device) : null;
        }

        /// <summary>
        /// Writes the group byte and the station status of each slave changed in the dialog.
        /// </summary>
        internal void Save()
        {
            foreach (SlaveConfig slave in _changedSlaves.Values)
            {
                IMetaObject mo = null;
                bool bChanged = false;
                try
                {
                    mo = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, slave.guid);
                    foreach (IConnector con in APEnvironment.DeviceMgr.CreateInfo(mo.Object).FindConnectors(ModuleTypeIds.DpSlave, ConnectorRole.Child))
                    {
                        ParameterSetAdapter prmSet = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
                        StructParameter prmData = prmSet.ReadStruct(SlaveParams.SlavePrmData.Id);
                        if (prmData.Exists)
                        {
                            prmData.Write(SlavePrmDataComponents.group.Name, slave.slavePrmData.group);
                            prmData.Write(SlavePrmDataComponents.stationStatus.Name, slave.slavePrmData.stationStatus);
                            bChanged = true;
                        }
                    }
                }
                finally
                {
                    if (mo != null && mo.IsToModify)
                    {
                        APEnvironment.ObjectMgr.SetObject(mo, bChanged, null);
                    }
                }
            }
            _changedSlaves.Clear();
        }
    }

    /// <summary>
    /// One of the eight groups of the bus: its zero-based index, its bit in Group_Ident and its
    /// name.
    /// </summary>
    internal class ProfibusGroup
    {
        internal int index;
        internal byte groupNumber;
        internal string groupName;
    }
}
