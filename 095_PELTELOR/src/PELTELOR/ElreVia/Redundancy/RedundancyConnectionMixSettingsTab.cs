/*
 * Shows and edits the first-link connection settings of a redundancy object: two IP addresses, a
 * port and two MAC addresses. Reload copies the stored values into the controls and shows zero
 * placeholders for empty strings; the _bInReload flag keeps the change handlers from acting on the
 * events this raises. Each change handler reads the object and compares it with its control. Only
 * when they differ does it request the meta object in write mode and store the value, or restore
 * the control when the write copy holds no redundancy object. The browse buttons fill a MAC box
 * from an adapter dialog, and that box's own handler then stores the result.
 */
using System;
using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Redundancy.Properties;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Redundancy
{
	public partial class RedundancyConnectionMixSettingsTab : System.Windows.Forms.UserControl, IRedundancySettingsTab, IRedundancySettingsTabAppearance
	{
		#region Const

		/// <summary>
		/// Value returned by PageIdentifier.
		/// </summary>
		internal static string PAGE_IDENTIFIER = "RedundancyConnectionMixSettingsTab";

		#endregion
		#region Fields

		/// <summary>
		/// Source of the redundancy object, meta objects and device object for every method; it is
		/// used without null checks, so the constructor argument must not be null.
		/// </summary>
		private IRedundancySettingsPage _settingsPage;

		/// <summary> 
		/// Set while the controls are filled from the redundancy object.
		/// Avoids writing back from the change handlers during a reload.
		/// </summary>
		bool _bInReload = false;

		#endregion

		#region Constructor

		public RedundancyConnectionMixSettingsTab(IRedundancySettingsPage settingsPage)
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			_settingsPage = settingsPage;
		}

		#endregion

		#region IRedundancySettingsTab Members
		public string PageIdentifier
		{
			get { return PAGE_IDENTIFIER; }
        }

        public bool HasOnlineMode
        {
            get { return true; }
        }

        #endregion

        #region IEditorPageAppearance Members

        public string PageName
		{
			get { return Resources.RedundancyConnectionEthernetSettingsTabName; }
		}

		public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		#endregion

		#region IEditorPage Members

		public void Reload()
		{
			// Set before any control is touched; the finally block clears it even if loading
			// throws, otherwise every change handler would stay disabled.
			_bInReload = true;
			try
			{
				// Read access only; the result is dereferenced without a check, so it must not be
				// null here.
				IRedundancyObject redundancyObject = _settingsPage.GetRedundancyObject(false);

				if (redundancyObject.Settings.IpAddressPlc1FirstLink != string.Empty)
				{
					this._ipAddressPlc1Control.Text = redundancyObject.Settings.IpAddressPlc1FirstLink;
				}
				else
				{
					this._ipAddressPlc1Control.Text = "0.0.0.0";
				}

				if (redundancyObject.Settings.IpAddressPlc2FirstLink != string.Empty)
				{
					this._ipAddressPlc2Control.Text = redundancyObject.Settings.IpAddressPlc2FirstLink;
				}
				else
				{
					this._ipAddressPlc2Control.Text = "0.0.0.0";
				}
				// The numeric port is shown in decimal, e.g. 502 becomes "502".
				this._portTextBox.Text = redundancyObject.Settings.PortFirstLink.ToString();
				// MAC addresses exist only on IRedundancySettings2; for other settings both boxes
				// show zeros and the MAC handlers never write anything.
				if (redundancyObject.Settings is IRedundancySettings2)
				{
					if (((IRedundancySettings2)redundancyObject.Settings).MacAddressPlc1 != string.Empty)
					{
						this._macAddressPlc1MaskedTextBox.Text = ((IRedundancySettings2)redundancyObject.Settings).MacAddressPlc1;
					}
					else
					{
						// Zero placeholder in the same dash-separated form used for the second PLC
						// and the fallback branch.
						this._macAddressPlc1MaskedTextBox.Text = "00-00-00-00-00-00";
					}

					if (((IRedundancySettings2)redundancyObject.Settings).MacAddressPlc2 != string.Empty)
					{
						this._macAddressPlc2MaskedTextBox.Text = ((IRedundancySettings2)redundancyObject.Settings).MacAddressPlc2;
					}
					else
					{
						this._macAddressPlc2MaskedTextBox.Text = "00-00-00-00-00-00";
					}
				}
				else
				{
					this._macAddressPlc1MaskedTextBox.Text = "00-00-00-00-00-00";
					this._macAddressPlc2MaskedTextBox.Text = "00-00-00-00-00-00";
				}
			}
			finally
			{
				_bInReload = false;
			}
		}

		/// <summary>
		/// Writes nothing; values reach the object only through the change handlers below.
		/// </summary>
		public void Save(bool bCommit)
		{
		}

		#endregion

		#region Event Handling
		/// <summary>
		/// Read, compare, then write: write mode is requested only for a real change, so events
		/// that leave the value unchanged do not request write access.
		/// </summary>
		private void OnIpAddressPlc1FieldChanged(object sender, PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs e)
		{
			//avoid infinite loop
			if (_bInReload == true)
				return;

			// get the current metaobject
			IMetaObject currentMetaObject = _settingsPage.GetMetaObject(false);
			//not connected -> can't awaken metaobject -> return
			if ((currentMetaObject.Object is IRedundancyObject) == false)
				return;

			IRedundancyObject redundancyObject = currentMetaObject.Object as IRedundancyObject;

			// The control text is trimmed before comparing, so surrounding spaces alone do not
			// count as a change.
			if (redundancyObject.Settings.IpAddressPlc1FirstLink != this._ipAddressPlc1Control.Text.Trim())
			{
				//get metaobject in the write mode
				currentMetaObject = _settingsPage.GetMetaObject(true);
				// A null result means write access was not granted; the control keeps the edited
				// text and the object stays unchanged.
				if (currentMetaObject == null)
					return;

				IRedundancyObject redundancyObjectNew = currentMetaObject.Object as IRedundancyObject;

				// The write copy is not a redundancy object, so the control is reset from the read
				// copy; if this raises FieldChangedEvent again, the re-entered handler finds equal
				// values and stops.
				if (redundancyObjectNew == null)
				{
					this._ipAddressPlc1Control.Text = redundancyObject.Settings.IpAddressPlc1FirstLink;					
				}
				else
				{
					redundancyObjectNew.Settings.IpAddressPlc1FirstLink = this._ipAddressPlc1Control.Text;
				}
			}
		}

		/// <summary>
		/// Same sequence as the first PLC address, applied to the second PLC address; here the
		/// stored text is trimmed.
		/// </summary>
		private void OnIpAddressPlc2FieldChanged(object sender, PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs e)
		{
			//avoid infinite loop
			if (_bInReload == true)
				return;

			// get the current metaobject
			IMetaObject currentMetaObject = _settingsPage.GetMetaObject(false);
			//not connected -> can't awaken metaobject -> return
			if ((currentMetaObject.Object is IRedundancyObject) == false)
				return;

			IRedundancyObject redundancyObject = currentMetaObject.Object as IRedundancyObject;

			if (redundancyObject.Settings.IpAddressPlc2FirstLink != this._ipAddressPlc2Control.Text.Trim())
			{
				//get metaobject in the write mode
				currentMetaObject = _settingsPage.GetMetaObject(true);
				if (currentMetaObject == null)
					return;

				IRedundancyObject redundancyObjectNew = currentMetaObject.Object as IRedundancyObject;

				if (redundancyObjectNew == null)
				{
					this._ipAddressPlc2Control.Text = redundancyObject.Settings.IpAddressPlc2FirstLink;
				}
				else
				{
					redundancyObjectNew.Settings.IpAddressPlc2FirstLink = this._ipAddressPlc2Control.Text.Trim();
				}
			}
		}

        private void OnPortTextBoxTextChanged(object sender, EventArgs e)
        {
            //avoid infinite loop
            if (_bInReload == true)
                return;

            // get the current metaobject
            IMetaObject currentMetaObject = _settingsPage.GetMetaObject(false);
            //not connected -> can't awaken metaobject -> return
            if ((currentMetaObject.Object is IRedundancyObject) == false)
                return;

            IRedundancyObject redundancyObject = currentMetaObject.Object as IRedundancyObject;

            ushort port;
            // Only values from 0 to 65535 parse; empty text, letters or "70000" leave the setting
            // unchanged and show no message.
            if (!ushort.TryParse(this._portTextBox.Text.Trim(), out port))
                return;

            // Write access is requested only when the parsed port differs from the stored one.
            if (redundancyObject.Settings.PortFirstLink.Equals(port) == false)
            {
                //get metaobject in the write mode
                currentMetaObject = _settingsPage.GetMetaObject(true);
                if (currentMetaObject == null)
                    return;

                IRedundancyObject redundancyObjectNew = currentMetaObject.Object as IRedundancyObject;

                if (redundancyObjectNew == null)
                {
                    // Resetting the text raises TextChanged again; the re-entered handler then
                    // parses the stored port, finds it equal and stops.
                    this._portTextBox.Text = redundancyObject.Settings.PortFirstLink.ToString();
                }
                else
                {
                    redundancyObjectNew.Settings.PortFirstLink = port;
                }
            }
        }

		private void OnMacAddressPlc1TextChanged(object sender, EventArgs e)
		{
			//avoid infinite loop
			if (_bInReload == true)
				return;

			// get the current metaobject
			IMetaObject currentMetaObject = _settingsPage.GetMetaObject(false);
			//not connected -> can't awaken metaobject -> return
			if ((currentMetaObject.Object is IRedundancyObject) == false)
				return;

			IRedundancyObject redundancyObject = currentMetaObject.Object as IRedundancyObject;

			// Both conditions must hold; the type test keeps the cast from failing on settings
			// without MAC support.
			if (redundancyObject.Settings is IRedundancySettings2 &&
				((IRedundancySettings2)redundancyObject.Settings).MacAddressPlc1 != this._macAddressPlc1MaskedTextBox.Text.Trim())
			{
				//get metaobject in the write mode
				currentMetaObject = _settingsPage.GetMetaObject(true);
				if (currentMetaObject == null)
					return;

				IRedundancyObject redundancyObjectNew = currentMetaObject.Object as IRedundancyObject;

				if (redundancyObjectNew == null)
				{
					// The restoring assignment raises TextChanged again, and the re-entered
					// handler stops because the values now match.
					this._macAddressPlc1MaskedTextBox.Text = ((IRedundancySettings2)redundancyObject.Settings).MacAddressPlc1;
				}
				else
				{
					((IRedundancySettings2)redundancyObjectNew.Settings).MacAddressPlc1 = this._macAddressPlc1MaskedTextBox.Text.Trim();
				}
			}
		}

		/// <summary>
		/// The returned string is assigned to the box, whose TextChanged handler stores it; on
		/// cancel or error the same text comes back and nothing is written.
		/// </summary>
		private void OnBrowseAdapterPlc1ButtonClick(object sender, EventArgs e)
		{
			this._macAddressPlc1MaskedTextBox.Text = this.BrowseMacAddress(true, this._macAddressPlc1MaskedTextBox.Text);
		}

		/// <summary>
		/// Same sequence as the first PLC MAC handler, for the second PLC.
		/// </summary>
		private void OnMacAddressPlc2TextChanged(object sender, EventArgs e)
		{
			//avoid infinite loop
			if (_bInReload == true)
				return;

			// get the current metaobject
			IMetaObject currentMetaObject = _settingsPage.GetMetaObject(false);
			//not connected -> can't awaken metaobject -> return
			if ((currentMetaObject.Object is IRedundancyObject) == false)
				return;

			IRedundancyObject redundancyObject = currentMetaObject.Object as IRedundancyObject;

			if (redundancyObject.Settings is IRedundancySettings2 &&
				((IRedundancySettings2)redundancyObject.Settings).MacAddressPlc2 != this._macAddressPlc2MaskedTextBox.Text.Trim())
			{
				//get metaobject in the write mode
				currentMetaObject = _settingsPage.GetMetaObject(true);
				if (currentMetaObject == null)
					return;

				IRedundancyObject redundancyObjectNew = currentMetaObject.Object as IRedundancyObject;

				if (redundancyObjectNew == null)
				{
					this._macAddressPlc2MaskedTextBox.Text = ((IRedundancySettings2)redundancyObject.Settings).MacAddressPlc2;
				}
				else
				{
					((IRedundancySettings2)redundancyObjectNew.Settings).MacAddressPlc2 = this._macAddressPlc2MaskedTextBox.Text.Trim();
				}
			}
		}

		private void OnBrowseAdapterPlc2ButtonClick(object sender, EventArgs e)
		{
			this._macAddressPlc2MaskedTextBox.Text = this.BrowseMacAddress(false, this._macAddressPlc2MaskedTextBox.Text);
		}

		/// <summary>
		/// Returns stCurrSetMac unless the dialog is confirmed with a selected adapter, so every
		/// failure or cancel leaves the caller's box as it was.
		/// </summary>
		private string BrowseMacAddress(bool bPlc1, string stCurrSetMac)
		{
			string retMac = stCurrSetMac;
			try
			{
				//select the network adapter to get more information
				SelectNetworkAdapterDialog dlg = new SelectNetworkAdapterDialog();
				IMetaObject currentMetaObject = _settingsPage.GetMetaObject(false);
				IMetaObject metaObject = null;
				// For the first PLC the device is found by walking up from the current object; for
				// the second it comes straight from the settings page.
				if (bPlc1 == true)
				{
					IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(currentMetaObject.ProjectHandle, currentMetaObject.ObjectGuid);
					// The loop stops at the root, marked by Guid.Empty; if no parent is an
					// IPlcLogicObject, metaObject stays null and no dialog is shown.
					while (parentStub.ParentObjectGuid != Guid.Empty)
					{
						parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(currentMetaObject.ProjectHandle, parentStub.ParentObjectGuid);
						if (typeof(IPlcLogicObject).IsAssignableFrom(parentStub.ObjectType))
						{
							// Reads the object under the ParentObjectGuid of the stub that
							// matched, that is, the parent of the logic object.
							metaObject = APEnvironment.ObjectMgr.GetObjectToRead(currentMetaObject.ProjectHandle, parentStub.ParentObjectGuid);
							break;
						}
					}
				}
				else
				{
					metaObject = _settingsPage.GetDeviceObject(false).MetaObject;
				}

				// An online device is created only for device objects; any other object type
				// returns the current MAC silently.
				if (metaObject != null && metaObject.Object is IDeviceObject)
				{
					IOnlineDevice onlineDevice = APEnvironment.OnlineMgr.CreateOnlineDevice(metaObject.ObjectGuid);
					if (onlineDevice != null)
					{
						//get a list of network adapters using the online interface and add to the dialog
						NetworkAdapter[] lstAdapters = SettingsHelper.GetAdapters(onlineDevice);
						// Adapters are queried through the online device, so this step needs a
						// reachable device; failures are handled by the catch blocks below.
						foreach (NetworkAdapter adapter in lstAdapters)
						{
							dlg.AddAdapter(adapter);
						}

						if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
						{
							// Confirming with no adapter selected keeps the current MAC.
							if (dlg.GetSelectedAdapter() != null)
							{
								retMac = dlg.GetSelectedAdapter().MacAddress;
							}
						}
					}
				}
			}
			catch (PELTELOR.ElreVia.Core.Online.DeviceNotConnectedException exDev)
			{
				// Every handled exception is reported through the message service under the same
				// caption, and retMac keeps the current MAC.
				APEnvironment.MessageService.Error(exDev.Message, "ErrorGettingAdapters");
			}
			catch (PELTELOR.ElreVia.Core.Online.InvalidOnlineConfigException exOnlineConfig)
			{
				APEnvironment.MessageService.Error(exOnlineConfig.Message, "ErrorGettingAdapters");
			}
			catch (PELTELOR.ElreVia.Core.Online.EndOfBufferException)
			{
				// This exception carries no message to show, so the resource text is used instead.
				APEnvironment.MessageService.Error(Resources.ErrorGettingAdapters, "ErrorGettingAdapters");
			}
			catch (Exception ex)
			{
				// Catches everything else so a button click never lets an exception escape the
				// dialog code.
				APEnvironment.MessageService.Error(ex.Message, "ErrorGettingAdapters");
			}

			return retMac;
		}

		#endregion
	}
}
