/*
 * Parameter-update hook for CANopen Safety remote devices. GetMatch accepts only such devices on
 * their parent safe-remote-device connector, and the per-parameter calls accept everything.
 * EndUpdateParameters reconciles the SRDOs stored in the connector's configuration with those
 * defined by the device's EDS object dictionary, matching them by CommObjectIndex. SRDOs missing
 * from the dictionary are deleted from the configuration, and dictionary SRDOs missing from the
 * configuration are added. Matched SRDOs take the dictionary's mapping when either side's mapping
 * is read-only.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
	[TypeGuid("{5C105F2A-CAE8-43D7-9A57-2BE1237940D3}")]
	public class UpdateSafetyParameterFactory : IUpdateDeviceParametersFactory
	{
		public bool AddParameter(IParameterSet paramset, IParameter newparam)
		{
			return true;
		}

		public void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector)
		{
			List<SRDO> newSrdos = SRDOHelper.LoadFromConfig(connector);
			var metaObject = connector.GetDeviceObject().MetaObject;
			ObjectDictionary od = new EDSFileHelper(metaObject).CreateObjectDirectory();

			var srdosInOD = SRDOHelper.LoadFromOD(metaObject.ObjectGuid, od);

			var srdosMissingInOD = new List<SRDO>();
			var srdosNotInConfig = new List<SRDO>();

			foreach (SRDO srdo in newSrdos)
			{
				var matchingSrdo = srdosInOD.Find(item => item.CommObjectIndex == srdo.CommObjectIndex);
				if (matchingSrdo == null)
					srdosMissingInOD.Add(srdo);
				else if (matchingSrdo.IsMappingReadOnly || srdo.IsMappingReadOnly)
				{
					srdo.MappingList = matchingSrdo.MappingList;
					srdo.SaveToConfig(connector);
				}
			}

			foreach (SRDO srdo in srdosInOD)
			{
				var srdoexists = newSrdos.Exists(item => item.CommObjectIndex == srdo.CommObjectIndex);
				if (!srdoexists)
					srdosNotInConfig.Add(srdo);
			}

			// Removals and additions run after both comparison loops, because changing newSrdos
			// while it is being enumerated or searched would break those loops.
			foreach (SRDO srdo in srdosMissingInOD)
			{
				srdo.DeleteFromConfig(connector);
				newSrdos.Remove(srdo);
			}

			foreach (SRDO srdo in srdosNotInConfig)
			{
				srdo.SaveToConfig(connector);
				newSrdos.Add(srdo);
			}
		}

		public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			if (CANHelper.GetCANopenDeviceType(deviceObject.MetaObject) != CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE)
				return false;

			return connector.ModuleType == CANConstants.SAFE_REMOTE_DEVICE &&
				   connector.ConnectorRole == ConnectorRole.Parent;
		}

		public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
		{
			return true;
		}

		public void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector)
		{
		}
	}
}
