using System;
using System.IO;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.IDeviceEditorCANBusDevice
{
	/// <summary>
	/// Builder to build an extern EDS file of the CANOpen Slave.
	/// </summary>
	[TypeGuid("{22D1C454-60BB-43C3-8414-4F036F8CC377}")]
	class SlaveEdsFileBuilder : ISlaveEDSFileBuilder
	{
		#region public
		/// <summary>
		/// Builds the EDS/XDD file of the CANOpen Slave.
		/// </summary>
		/// <param name="nProjectHandle">Project handle.</param>
		/// <param name="slaveGuid">GUID of the CANOpen Slave.</param>
		/// <param name="stream">The stream of the file.</param>
		/// <param name="stFileName">Name of the file.</param>
		/// <returns>
		/// boolean result
		/// </returns>
		public bool GetEDSFileStream(int nProjectHandle, Guid slaveGuid, Stream stream, string stFileName)
		{
			try
			{
				// Devices that are not CANopen devices return false without any further work.
				if (ConfigHelper.IsCANOpenDevice(nProjectHandle, slaveGuid))
				{
					//get eds params
					DeviceObject.IDeviceObject stubDevice = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, slaveGuid).GetDeviceObject();
					DeviceObject.IConnector conParam = ConfigHelper.GetCANDeviceConnector(stubDevice);

					Version ver = ConfigVersionManager.GetConfigVersion(stubDevice);
					CANSlaveParameter param = new CANSlaveParameter(null);
					if (ver != null && ver >= new Version(3,5,4,0))
					{
						param.ReadConfig(conParam);
					}
					else
					{
						ConfigHelperSimpleSlave.ReadConfig(conParam, param);
					}

					//export EDS
					return param.OD.Export(stFileName, stream, param.stVendorName, param.stProductName, param.IsSafety);
				}
			}
			catch { }
			return false;
		}
		#endregion
	}

}
