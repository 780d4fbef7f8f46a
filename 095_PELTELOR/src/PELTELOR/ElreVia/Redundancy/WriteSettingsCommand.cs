/*
 * Writes a redundancy object's settings to both PLCs of a redundant pair. Execute finds two online
 * devices: the device above the nearest plc logic ancestor of the redundancy object, and the
 * device the object references. It then passes both to WriteSettings, which can also be called
 * with a settings page that supplies the object. WriteSettings opens a shared connection to each
 * reachable PLC and writes to the first and then the second, pumping UI messages while it waits.
 * It reports at most one error per PLC, and in its finally block it disconnects, closes the
 * progress display and restores the cursor.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ApplicationObject;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Redundancy
{
	[TypeGuid("{98F771A1-2F58-4923-AFCB-F385AD179726}")]
	[AssociatedOnlineHelpTopicAttribute("ELREVIA.chm::/_cds_edt_redundancy_settings_common.htm")]
	public class WriteSettingsCommand : AbstractRedundancySettingsCommand
	{
		#region IStandardCommand2 Members

		public override string Name
		{
			get
			{
				return PELTELOR.ElreVia.Redundancy.Properties.Resources.WriteSettingsCommandName;
			}
		}

		public override string Description
		{
			get
			{
				return PELTELOR.ElreVia.Redundancy.Properties.Resources.WriteSettingsCommandDescription;
			}
		}

		public override string[] BatchCommand
		{
			get
			{
				return WriteSettingsCommand.BATCH_CMD;
			}
		}

		public override void Execute(Guid guidObject)
		{
			// Relies on ExecuteBatch having already returned when there is no primary project.
			int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IMetaObject metaObjectRO = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, guidObject);
			IRedundancyObject ro = metaObjectRO.Object as IRedundancyObject;
			IMetaObject metaParentRO = APEnvironment.ObjectMgr.GetObjectToRead(metaObjectRO.ProjectHandle, metaObjectRO.ParentObjectGuid);
			IOnlineDevice8 ond1 = null;// plc logic
			IOnlineDevice8 ond2 = null;// redundancy server
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObjectRO.ProjectHandle, metaObjectRO.ObjectGuid);
			// Walks up the parent chain until the root, whose parent is Guid.Empty. If no plc
			// logic ancestor is found, ond1 stays null.
			while (mos.ParentObjectGuid != Guid.Empty)
			{
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObjectRO.ProjectHandle, mos.ParentObjectGuid);
				if (typeof(IPlcLogicObject).IsAssignableFrom(mos.ObjectType))
				{
					// The plc logic node's parent is taken as the PLC device. For example, with
					// the chain redundancy object → A → plc logic → D, the loop reaches plc logic
					// on its second step and reads D.
					IDeviceObject6 plc = APEnvironment.ObjectMgr.GetObjectToRead(metaObjectRO.ProjectHandle, mos.ParentObjectGuid).Object as IDeviceObject6;
					if (null == plc)
					{
						break;
					}
					// Yields null if the online device does not implement IOnlineDevice8, and
					// WriteSettings then reports PLC 1 as failed.
					ond1 = APEnvironment.OnlineMgr.GetOnlineDevice(plc.MetaObject.ObjectGuid) as IOnlineDevice8;
					break;
				}
			}
			// The second device comes from the redundancy object's reference. If it is missing,
			// ond2 stays null and PLC 2 is reported as failed.
			if (APEnvironment.ObjectMgr.ExistsObject(metaObjectRO.ProjectHandle, ro.DeviceObjectGuid))
			{
				IDeviceObject6 rs = APEnvironment.ObjectMgr.GetObjectToRead(metaObjectRO.ProjectHandle, ro.DeviceObjectGuid).Object as IDeviceObject6;
				if (null != rs)
				{
					ond2 = APEnvironment.OnlineMgr.GetOnlineDevice(rs.MetaObject.ObjectGuid) as IOnlineDevice8;
				}
			}

			// A null page makes WriteSettings read the redundancy object from the object manager
			// by GUID.
			WriteSettingsCommand.WriteSettings(null, ond1, ond2, guidObject);
		}
		#endregion
		#region Helper Methods

		/// <summary>
		/// Either device may be null, and a null device is reported as an error for that PLC. The
		/// lock timeout and application name come from the redundancy object's parent, which is
		/// expected to be an application object.
		/// </summary>
		internal static void WriteSettings(RedundancySettingsPage page, IOnlineDevice8 onlineDevicePlc1, IOnlineDevice8 onlineDevicePlc2, Guid guidRedundancyObject)
		{
			// Only when both devices are null does this return with no message and no progress
			// display.
			if (null == onlineDevicePlc1 && null == onlineDevicePlc2)
			{
				// - Return if parameter are invalid
				return;
			}
			IMetaObject metaObjectRO;
			int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			if (null != page)
			{
				metaObjectRO = page.GetMetaObject(false);
			}
			else
			{
				metaObjectRO = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, guidRedundancyObject);
			}
			IRedundancyObject ro = metaObjectRO.Object as IRedundancyObject;
			IMetaObject metaParentRO = APEnvironment.ObjectMgr.GetObjectToRead(metaObjectRO.ProjectHandle, metaObjectRO.ParentObjectGuid);
			IApplicationObject4 ao = metaParentRO.Object as IApplicationObject4;			
			uint lockTimeout = ro.Settings.GetLockTimeout(metaParentRO.ProjectHandle, metaParentRO.ObjectGuid);
			object sharedDisc1 = null;
			object sharedDisc2 = null;
			IProgressCallback prog = null;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// - Plc 1
				bool bError1 = false;
				string errorDetail1 = string.Empty;
				bool bError2 = false;
				string errorDetail2 = string.Empty;
				if (null != onlineDevicePlc1)
				{
					// - create share connection
					try
					{
						// A fresh object serves as the token for this shared connection and is
						// passed back to SharedDisconnect in the finally block.
						sharedDisc1 = new object();
						onlineDevicePlc1.SharedConnect(sharedDisc1);
					}
					catch (Exception ex)
					{
						bError1 = true;
						errorDetail1 = ex.Message;
					}
					// A connect call that does not throw is not enough, so IsConnected is checked
					// as well; an exception message takes precedence over the not-connected text.
					if (!onlineDevicePlc1.IsConnected && !bError1)
					{
						bError1 = true;
						errorDetail1 = Properties.Resources.ErrorNotConnected;
					}
				}
				else
				{
					// No device means an error with empty detail, which produces the generic PLC 1
					// message later.
					bError1 = true;
				}
				// - Plc 2
				if (null != onlineDevicePlc2)
				{
					// - create share connection
					try
					{
						sharedDisc2 = new object();
						onlineDevicePlc2.SharedConnect(sharedDisc2);
					}
					catch (Exception ex)
					{
						bError2 = true;
						errorDetail2 = ex.Message;
					}
					if (!onlineDevicePlc2.IsConnected && !bError2)
					{
						bError2 = true;
						errorDetail2 = Properties.Resources.ErrorNotConnected;
					}
				}
				else
				{
					bError2 = true;
				}
				RedundancyServiceHandler redundancyServ1 = null;
				IAsyncResult redundancyServIResult1 = null;
				RedundancyServiceHandler redundancyServ2 = null;
				IAsyncResult redundancyServIResult2 = null;
				bool bFinishError1 = false;
				string sFinishError1 = string.Empty;
				bool bFinishError2 = false;
				string sFinishError2 = string.Empty;
				// The progress display starts only if at least one PLC is reachable.
				if (!bError1 || !bError2)
				{
					prog = APEnvironment.Engine.StartLengthyOperation();
					prog.Abortable = false;
                    // Each PLC branch advances the task once, either when its write completes or
                    // immediately if it was skipped.
                    prog.NextTask(Properties.Resources.StateWriteSettingsText, 3, string.Empty);
					if (!bError1)
					{
						redundancyServ1 = new RedundancyServiceHandler(onlineDevicePlc1);
						// The final flag is true for PLC 1 and false for PLC 2.
						redundancyServIResult1 = redundancyServ1.BeginWriteSettings(null, null, ro.Settings, ao.ApplicationName, lockTimeout, true);
					}
					// A skipped PLC has a null result and counts as already completed.
					bool bCompleted1 = null == redundancyServIResult1 || redundancyServIResult1.IsCompleted;
					if (bCompleted1)
					{
						prog.TaskProgress(string.Empty);
					}
					// Polls every 100 ms, calling Application.DoEvents so the UI keeps processing
					// messages while the write runs.
					while (!bCompleted1)
					{
						bCompleted1 = redundancyServIResult1.IsCompleted;
						if (bCompleted1)
						{
							prog.TaskProgress(string.Empty);
						}
						Application.DoEvents();
						System.Threading.Thread.Sleep(100);
					}
					if (null != redundancyServ1)
					{
						try
						{
							// A false return counts as a failure with no detail, which produces
							// the generic message.
							if (!redundancyServ1.EndWriteSettings(redundancyServIResult1))
							{
								bFinishError1 = true;
							}
						}
						catch (Exception ex)
						{
							bFinishError1 = true;
							sFinishError1 = ex.Message;
						}
					}
					// The PLC 2 write begins only after PLC 1 has finished, so the two writes
					// never overlap.
					if (!bError2)
					{
						redundancyServ2 = new RedundancyServiceHandler(onlineDevicePlc2);
						redundancyServIResult2 = redundancyServ2.BeginWriteSettings(null, null, ro.Settings, ao.ApplicationName, lockTimeout, false);
					}
					bool bCompleted2 = null == redundancyServIResult2 || redundancyServIResult2.IsCompleted;
					if (bCompleted2)
					{
						prog.TaskProgress(string.Empty);
					}
					while (!bCompleted2)
					{
						bCompleted2 = redundancyServIResult2.IsCompleted;
						if (bCompleted2)
						{
							prog.TaskProgress(string.Empty);
						}
						Application.DoEvents();
						System.Threading.Thread.Sleep(100);
					}
					if (null != redundancyServ2)
					{
						try
						{
							if (!redundancyServ2.EndWriteSettings(redundancyServIResult2))
							{
								bFinishError2 = true;
							}
						}
						catch (Exception ex)
						{
							bFinishError2 = true;
							sFinishError2 = ex.Message;
						}
					}
				}
				// A connection error takes precedence over a write error, so each PLC produces at
				// most one message.
				if (bError1)
				{
					if (string.IsNullOrWhiteSpace(errorDetail1))
					{
						APEnvironment.MessageService.Error(
							Properties.Resources.ErrorWriteSettingsPlc1,
							"ErrorWriteSettingsPlc1");
					}
					else
					{
						APEnvironment.MessageService.Error(
							string.Format("{0} {1}", Properties.Resources.ErrorWriteSettingsPlc1, errorDetail1),
							"ErrorWriteSettingsPlc1");
					}
				}
				else if (bFinishError1)
				{
					if (string.IsNullOrWhiteSpace(sFinishError1))
					{
						APEnvironment.MessageService.Error(
							Properties.Resources.ErrorWriteSettingsPlc1,
							"ErrorWriteSettingsPlc1");
					}
					else
					{
						APEnvironment.MessageService.Error(
							string.Format("{0} {1}", Properties.Resources.ErrorWriteSettingsPlc1, sFinishError1),
							"ErrorWriteSettingsPlc1");
					}
				}
				if (bError2)
				{
					if (string.IsNullOrWhiteSpace(errorDetail2))
					{
						APEnvironment.MessageService.Error(
							Properties.Resources.ErrorWriteSettingsPlc2,
							"ErrorWriteSettingsPlc2");
					}
					else
					{
						APEnvironment.MessageService.Error(
							string.Format("{0} {1}", Properties.Resources.ErrorWriteSettingsPlc2, errorDetail2),
							"ErrorWriteSettingsPlc2");
					}
				}
				else if (bFinishError2)
				{
					if (string.IsNullOrWhiteSpace(sFinishError2))
					{
						APEnvironment.MessageService.Error(
							Properties.Resources.ErrorWriteSettingsPlc2,
							"ErrorWriteSettingsPlc2");
					}
					else
					{
						APEnvironment.MessageService.Error(
							string.Format("{0} {1}", Properties.Resources.ErrorWriteSettingsPlc2, sFinishError2),
							"ErrorWriteSettingsPlc2");
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception not caught per PLC ends the whole operation with a single
				// formatted message, and the finally block still runs.
				APEnvironment.MessageService.Error(
					string.Format(Properties.Resources.ErrorWriteSettings, ex.Message),
					"ErrorWriteSettings");
			}
			finally
			{
				// - close connections
				if (null != onlineDevicePlc1 && onlineDevicePlc1.IsConnected)
				{
					// - disconnect
					try
					{
						onlineDevicePlc1.SharedDisconnect(sharedDisc1);
					}
					catch { }
				}
				if (null != onlineDevicePlc2 && onlineDevicePlc2.IsConnected)
				{
					// - disconnect
					try
					{
						onlineDevicePlc2.SharedDisconnect(sharedDisc2);
					}
					catch { }
				}
				if (null != prog)
				{
					prog.Finish();
				}
				// Restores the default cursor even when the operation ended with an error.
				Cursor.Current = Cursors.Default;
			}
		}
		#endregion
		/// <summary>
		/// Command words that identify this command in batch mode.
		/// </summary>
		private static readonly string[] BATCH_CMD = new string[] { "redundancy", "writesettings" };
	}
}
