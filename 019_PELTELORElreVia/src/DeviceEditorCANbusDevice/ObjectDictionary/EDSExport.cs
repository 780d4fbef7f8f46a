/*
 * Writes the slave's object dictionary as a CANopen EDS file, either to a path the user picks or
 * into a temporary folder from which it is converted and installed into the device repository.
 * During installation the class subscribes to the repository's updating, installed and updated
 * events. The updating handler asks once whether to overwrite and can cancel, while the other
 * handler collects buffered CAN remote devices whose type and id match the new description. After
 * import, the collected devices are offered in a dialog and the chosen ones are replaced by
 * command. InstallDevice resets the shared flags and list at its start, and it unsubscribes and
 * deletes the temp folder in its finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.UpdateDevice;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
	internal class EDSExport
	{
		private readonly CANSlaveParameter _slaveParams;
		/// <summary>
		/// Filled by OnDeviceDescriptionInstalledOrUpdated while InstallDevice is subscribed; it
		/// stays null until the first InstallDevice call, which is why the handler checks for null.
		/// </summary>
		private LList<UpdateInformation>	_updateInfos;
        /// <summary>
        /// Set when the user answers No; once set, every later updating event in the same install
        /// is cancelled.
        /// </summary>
        private bool _bCancel = false;
        /// <summary>
        /// Starts true, so the prompt in OnDeviceDescriptionUpdating can only appear after
        /// InstallDevice resets this to false.
        /// </summary>
        private bool _bOverwritePromptShown = true;    // Don't display the prompt more then once

		public EDSExport(CANSlaveParameter SlaveParameter)
		{
			_slaveParams = SlaveParameter;
		}

		public void ExportEDSFile(string stDeviceName)
		{
			using (SaveFileDialog dlgSave = new SaveFileDialog())
			{
				dlgSave.DefaultExt = ".eds";
				dlgSave.Filter = "CANopen eds files (*.eds)|*.eds";
				dlgSave.FileName = stDeviceName;

				// Splitting on invalid characters and rejoining with underscores turns "Node:1/A"
				// into "Node_1_A"; a null or empty name is left as given.
				if (!String.IsNullOrEmpty(stDeviceName))
				{
					// change any invalid characters into underscore characters.
					dlgSave.FileName = string.Join("_", stDeviceName.Split(System.IO.Path.GetInvalidFileNameChars()));
				}

				if (dlgSave.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				{
					SaveEdsFile(dlgSave.FileName);
				}
			}
		}

		private bool SaveEdsFile(string stFileName)
		{
			if (!_slaveParams.OD.Export(stFileName,_slaveParams.stVendorName,_slaveParams.stProductName, _slaveParams.IsSafety))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns true only if conversion succeeded and every description imported without an
		/// exception; on false an error message is shown after cleanup.
		/// </summary>
		public bool InstallDevice()
		{
			_bOverwritePromptShown = false;
			_bCancel = false;
            _updateInfos = new LList<UpdateInformation>();

			bool bRet = false;
			string stTempFolder = String.Empty;
			string stEDSFile = String.Empty;
			IProgressCallback lengthyOperation = null;
			try
			{
				// Subscribed before any import so the handlers see the events raised by
				// ImportDevice below.
				APEnvironment.DeviceRepository.DescriptionUpdating += OnDeviceDescriptionUpdating;
				APEnvironment.DeviceRepository.DescriptionInstalled += OnDeviceDescriptionInstalledOrUpdated;
				APEnvironment.DeviceRepository.DescriptionUpdated += OnDeviceDescriptionInstalledOrUpdated;
				var objGuidString = _slaveParams.ObjectGuid.ToString();

				stTempFolder = APEnvironment.Engine.TemporaryFileService.GetTempFolder(objGuidString);
				// The folder is keyed by the slave's object GUID, and the product name gets the
				// same underscore replacement as in ExportEDSFile.
				stEDSFile = Path.Combine(stTempFolder, string.Join("_", (_slaveParams.stProductName + ".eds").Split(Path.GetInvalidFileNameChars())));

				SaveEdsFile(stEDSFile);

				var dsConvFactory = APEnvironment.CreateEdsDeviceDescriptionConverterFactory();
				Debug.Assert(dsConvFactory != null);
				var dsConv = dsConvFactory.Create();
				using (var stream = AuthFile.OpenRead(stEDSFile))
					bRet = dsConv.Import(stream, stEDSFile);

				if (bRet)
				{
					for (int i = 0; i < dsConv.DeviceDescriptionCount; i++)
					{
						// A description that throws only clears bRet; the loop still imports the
						// remaining ones.
						try
						{
							using (MemoryStream stream = new MemoryStream())
							{
								dsConv.GetDeviceDescription(i, stream);
								stream.Position = 0;
								string stFilepath = Path.GetDirectoryName(stEDSFile);
								// Imports into the repository's first source, with the temp folder
								// as the file path.
								APEnvironment.DeviceRepository.ImportDevice(stream, APEnvironment.DeviceRepository.Sources[0], stFilepath);
							}
						}
						catch
						{
							bRet = false;
						}
					}

					// Non-empty only if the installed/updated handler matched a buffered device
					// during import.
					if (_updateInfos.Count > 0)
					{
						using (var dlg = new UpdateDeviceForm())
						{
							dlg.UpdateInfo = _updateInfos;
							dlg.StartPosition = FormStartPosition.CenterParent;
							if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK && dlg.UpdateInfo.Count > 0)
							{
								try
								{
									lengthyOperation = APEnvironment.Engine.StartLengthyOperation();
									foreach (var info in dlg.UpdateInfo)
									{
										if (info.UpdateDevice)
										{
											var cmd = APEnvironment.TryCreateReplaceDeviceCmd();
											if (cmd != null)
											{
												try
												{
													// Argument order is project handle, target type,
													// target id, target version, device object GUID; a
													// replacement that throws is skipped and the loop
													// continues.
													string[] args = new string[5] { info.DeviceStub.ProjectHandle.ToString(),
																					info.DestinationDevDesc.Type.ToString(),
																					info.DestinationDevDesc.Id,
																					info.DestinationDevDesc.Version,
																					info.DeviceStub.ObjectGuid.ToString() };
													cmd.ExecuteBatch(args);
												}
												catch { }
											}
										}
									}
								}
								finally
								{
									if (lengthyOperation != null)
										lengthyOperation.Finish();
								}

							}
						}
					}
				}
			}
			catch
			{
				bRet = false;
			}
			finally
			{
				// Unsubscribing in finally keeps the handlers from reacting to later repository
				// activity, even after an exception.
				APEnvironment.DeviceRepository.DescriptionUpdating -= OnDeviceDescriptionUpdating;
				APEnvironment.DeviceRepository.DescriptionInstalled -= OnDeviceDescriptionInstalledOrUpdated;
				APEnvironment.DeviceRepository.DescriptionUpdated -= OnDeviceDescriptionInstalledOrUpdated;
				if (!String.IsNullOrEmpty(stTempFolder))
				{
					if (Directory.Exists(stTempFolder))
						Directory.Delete(stTempFolder, true);
				}
			}

			if (!bRet)
				APEnvironment.MessageService.Error(Strings.EdsInstallError, "ImportError", null);

			return bRet;
		}

		private void OnDeviceDescriptionInstalledOrUpdated(object sender, DeviceRepositoryEventArgs e)
		{
			foreach (Guid guid in APEnvironment.CANDeviceNotification.CANRemoteDeviceBuffer.DeviceGuids)
			{
				var objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_slaveParams.ProjectHandle, guid);
				if (objStub != null)
				{
					var devProp = objStub.Properties.First(prop => prop is IDeviceProperty) as IDeviceProperty;
					if (devProp != null)
					{
						// Only type and id are compared, not version, so installing version 2 of
						// an id matches devices still using version 1 of it.
						if (   devProp.DeviceIdentification.Type == e.DeviceIdentification.Type
							&& devProp.DeviceIdentification.Id == e.DeviceIdentification.Id)
						{
							if (_updateInfos != null)
								_updateInfos.Add(new UpdateInformation(objStub, devProp.DeviceIdentification, e.DeviceIdentification));
						}
					}
				}
			}
		}

		private void OnDeviceDescriptionUpdating(object sender, DeviceRepositoryCancelEventArgs e)
		{
			IdentityObject identity = new IdentityObject(_slaveParams.OD);

			string stMessage = String.Format(Strings.EdsOverwriteError, identity.uiVendorID, identity.uiProductCode, identity.uiRevision);

			// The message is only shown once. From then on, the same decision is used
			if (!_bOverwritePromptShown)
			{
				// The default answer is No; the flag set right after makes later events in this
				// install reuse the decision without asking again.
				if (APEnvironment.MessageService.Prompt(stMessage, PromptChoice.YesNo, PromptResult.No, "EdsOverwriteError") == PromptResult.No)
					_bCancel = true;
				_bOverwritePromptShown = true;
			}

			if (_bCancel)
				e.Cancel(new Exception());
		}
	}
}
