using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.DeviceEditorCANbus;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
	public static class CRCCorrector
	{
		/// <summary>
		/// Recalculates the CRCs of all SRDOs of the given device whose CRC does not match and stores them in its configuration
		/// </summary>
		public static void FixCRCs(System.Guid deviceGuid)
		{
			// Failures are swallowed, so a device that cannot be opened or saved is left
			// unchanged.
			try
			{
				using (var modif = new ModifiableDeviceObjectFromEditor(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceGuid, null))
				{
					// Returns without saving if the device or its repository description is
					// missing.
					if (modif.Device == null || APEnvironment.DeviceRepository.GetDevice(modif.Device.DeviceIdentification) == null)
						return;

					IConnector c = CANHelper.GetSafetyRemoteDeviceConnector(modif.Device);
					if (c == null)
						return;

					foreach (SRDO srdo in SRDOHelper.LoadFromConfig(c))
					{
						CheckSRDO check = new CheckSRDO(srdo);
						if (!check.CheckCRC())
						{
							srdo.CRC = srdo.CalcCRC();
							srdo.SaveCommSettingsToConfig(c);
						}
					}

					// Saves all changed CRCs together when the device object is written back.
					modif.SetObject(true, false);
				}
			}
			catch
			{
				//Ignore Errors
			}
		}
	}
}
