/*
 * Drives a dialog for scanning a PROFIBUS master's bus and copying found slaves or modules into
 * the project. It compares the slaves reported by DeviceScanner with those already configured
 * under the root device, and reloads the configured set whenever the project structure changes.
 * Copying hides the scan form and opens the device manager's create-device dialog. A catalogue
 * filter in that dialog admits only devices whose ident number or module config bytes match the
 * scanned data, and the scan form is shown again when the dialog closes. ScanIOConfig and
 * IdentifierFormat split a slave's raw configuration bytes into per-module identifiers and give
 * each a readable description.
 */
namespace PELTELOR.ElreVia.DeviceEditorProfibus.Scan
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceEditorProfibus.Data;
	using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter.Config;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;

	/// <summary>
	/// Holds the scan results, the user's selection and the configured slaves. ScanDialog must be
	/// assigned before Scan or ReloadExistingSlaves runs, because both redraw through it. Clear
	/// detaches the project-change handler.
	/// </summary>
	internal class ScanDialogController
	{
		internal List<ScanInfo> SelectedNodes { get { return selectedNodes; } set { selectedNodes = value; } }
		internal List<ScanTableSubNode> SelectedModules { get { return selectedModules; } set { selectedModules = value; } }

		/// <summary>
		/// The two conditions never hold together, since slave copy needs exactly one selected node
		/// and module copy needs none, so the XOR behaves like an OR here.
		/// </summary>
		internal bool IsCopyEnabled { get { return IsSlaveCopyEnabled ^ IsModuleCopyEnabled; } }
		private bool IsModuleCopyEnabled
		{ get
			{
				// Module copy needs no selected nodes, exactly one selected module, and a
				// configured slave at that module's station address.
				if ((selectedNodes == null || selectedNodes.Count == 0) && selectedModules != null && selectedModules.Count == 1)
				{
					if (selectedModules != null && selectedModules.Count == 1)
					{
						SlaveConfig slave = FindProjectedSlave(selectedModules[0].ScanInfo.stationAddress);
						// The first configured slave with that station address must also carry the
						// scanned ident number, otherwise the module would be copied into a
						// different device type.
						return (slave != null && slave.comParameters.identNumber == selectedModules[0].ScanInfo.identNr);
					}
				}
				return false;
			} }
		private bool IsSlaveCopyEnabled
		{ get
			{
				// Exactly one non-master node must be selected and no module, so that mixed
				// selections disable copying.
				if (selectedNodes != null && selectedNodes.Count == 1 && selectedNodes[0].isMaster == false
					&& (selectedModules == null || selectedModules.Count == 0))
				{
					return true;
				}
				return false;
			} }

		/// <summary>
		/// Each list below is swapped as a whole on reload or scan rather than edited in place,
		/// except for the single-entry replacement in RefreshModule.
		/// </summary>
		readonly IDeviceObject			_rootDevice;
		List<ScanInfo>					scannedSlaves = new List<ScanInfo>();
		List<ScanInfo>					selectedNodes = new List<ScanInfo>();
		List<ScanTableSubNode>			selectedModules = new List<ScanTableSubNode>();
		/// <summary>
		/// Stays empty until the first ReloadExistingSlaves call, so until then FindProjectedSlave
		/// returns null for every address.
		/// </summary>
		List<SlaveConfig>				existingSlaves = new List<SlaveConfig>();
		readonly DeviceScanner			scanner = new DeviceScanner();
		IProjectStructure ps;
		DeviceScanForm					scanDialog;
		/// <summary>
		/// Non-null only while a create-device dialog is open. Both copy paths check it so that a
		/// second dialog cannot be opened, and the dialog's FormClosed handler resets it.
		/// </summary>
		ICreateDeviceDialog				importDialog;
		/// <summary>
		/// Shared by both copy paths and ChangeDeviceTreeSelection. The filter lambdas read this
		/// field each time they run, so retargeting also changes what the filter checks.
		/// </summary>
		IMetaObject                     target;

		public ScanDialogController(IDeviceObject rootDevice)
		{
			_rootDevice = rootDevice;
			var projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			ps = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle);
			// The subscription keeps this controller reachable from the project structure until
			// Clear is called.
			ps.Changed += ProjectChanged;
		}

		public void Clear()
		{
			if (ps != null)
			{
				// Clear can be called more than once, because ps is nulled after the first call.
				ps.Changed -= ProjectChanged;
				ps = null;
			}
		}
		private void ProjectChanged(object sender, PSChangedEventArgs e)
		{
			// The handler runs on every project structure change, so each change reloads the slave
			// configuration from the root device and redraws the scan list.
			ReloadExistingSlaves();
		}

		internal SlaveConfig FindProjectedSlave(uint stationAddress)
		{
			// Linear search that returns the first configured slave with that station address, or
			// null if none has it.
			foreach (SlaveConfig slave in existingSlaves)
			{
				if (slave.comParameters.stationAddress == stationAddress)
				{
					return slave;
				}
			}
			return null;
		}
		internal ScanInfo FindScannedSlave(ushort stationAddress)
		{
			// Same search over the last scan result, returning the first hit or null.
			foreach (ScanInfo slave in scannedSlaves)
			{
				if (slave.stationAddress == stationAddress)
				{
					return slave;
				}
			}
			return null;
		}
		
		internal void ReloadExistingSlaves()
		{
			ReloadExistingSlaves(_rootDevice);
			// Redisplays the existing scan result so the form can show its state against the
			// freshly loaded configuration, without scanning the bus again.
			scanDialog.DisplaySlaves(scannedSlaves);
		}
		private void ReloadExistingSlaves(IDeviceObject rootDevice)
		{
			ProfibusData data = new ProfibusData();
			List<SlaveConfig> slaves = data.LoadSlaves(rootDevice, true);
			existingSlaves = slaves;
		}

		internal void Scan()
		{
			try
			{
				// When Scan throws, this assignment is skipped and scannedSlaves keeps its
				// previous list. The finally block still redraws, and then the exception
				// propagates to the caller.
				scannedSlaves = scanner.Scan(_rootDevice);
			}
			finally
			{
				// DisplaySlaves is called with an empty list in exception case to show list is empty.
				if (scannedSlaves == null)
				{
					// Covers a scanner that returns null, so the form is never handed a null list.
					scannedSlaves = new List<ScanInfo>();
				}
                scanDialog.DisplaySlaves(scannedSlaves);

			}
		}

		public DeviceScanForm ScanDialog
		{
			get
			{
				return scanDialog;
			}
			set
			{
				scanDialog = value;
			}
		}

		internal void CopyToProject()
		{
			// Both flags are read again here instead of trusting IsCopyEnabled, and at most one of
			// them can be true.
			if (IsSlaveCopyEnabled)
			{
				CopySlaveToProject();
			}
			if (IsModuleCopyEnabled)
			{
				CopyModuleToProject();
			}
		}
		internal void CopySlaveToProject()
		{
			ScanInfo info;

			// Does nothing while another create-device dialog is open or unless exactly one node
			// is selected.
			if (SelectedNodes.Count == 1 && importDialog == null)
			{
				info = SelectedNodes[0];
				if (info.isMaster)
				{
					APEnvironment.MessageService.Prompt(Strings.MessageIsMaster, PromptChoice.OK, PromptResult.OK, "PromptIsMaster");
					return;
				}

				ScanDialog.Hide();

				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				Guid rootGuid = _rootDevice.MetaObject.ObjectGuid;
				// The new slave goes under whatever single node is currently selected in the
				// project tree. CheckImportPossible rejects any target that is neither the root
				// device nor a configured slave.
				target = GetSelectedObject(primaryProject);

				ScanDeviceFilter filter = new ScanDeviceFilter();
				// The lambda captures info and reads the target field on each call, so a later
				// ChangeDeviceTreeSelection is honoured by the filter.
				filter.check = (IDeviceDescription device) => CheckImportPossible(target, info.identNr, device);

				importDialog = APEnvironment.DeviceMgr.GetCreateDeviceDialog(target, filter);
				EventHandler createdDeviceHandler = (object sender, EventArgs e) =>
				{
					Guid guid = importDialog.CreatedDevice;
					if (info != null)
					{
						ProfibusData data = new ProfibusData();
						// After the device manager creates the device, it is given the scanned
						// station address and the root device's default watchdog time.
						uint watchdogTime = data.GetDefaultWatchdogTime(_rootDevice);
						data.InitSlave(primaryProject.Handle, guid, info.stationAddress, watchdogTime);
					}
				};
				importDialog.DeviceCreated += createdDeviceHandler;

				Form form = importDialog as Form;
				FormClosedEventHandler formClosedHandler = (object sender, FormClosedEventArgs e) =>
				{
					// Unhooks the creation handler and clears importDialog before showing the scan
					// form again, so the next copy can open a fresh dialog.
					importDialog.DeviceCreated -= createdDeviceHandler;
					importDialog = null;
					ScanDialog.Show(APEnvironment.FrameForm);
				};
				form.FormClosed += formClosedHandler;
				// Shown non-modally, so the method returns at once and the rest of the flow
				// continues in the event handlers.
				form.Show(APEnvironment.FrameForm);
			}
		}
		private void CopyModuleToProject()
		{
			if (SelectedModules.Count == 1 && importDialog == null)
			{
				ScanTableSubNode node = SelectedModules[0];
				if (node != null)
				{
					ScanDialog.Hide();

					IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
					Guid rootGuid = _rootDevice.MetaObject.ObjectGuid;
					// IsModuleCopyEnabled guarantees a configured slave at this address when
					// CopyToProject calls this method.
					SlaveConfig projectedSlave = FindProjectedSlave(node.ScanInfo.stationAddress);
					Guid slaveGuid = projectedSlave.guid;
					target = APEnvironment.ObjectMgr.GetObjectToRead(primaryProject.Handle, slaveGuid);
					// Fixed identifier of the device list view. Selecting the slave's node there
					// makes the project tree selection match the target the dialog inserts into.
					Guid devListViewGuid = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
					IProjectView devListView = APEnvironment.ObjectMgr.GetStructuredView(primaryProject.Handle, devListViewGuid);
					ISVNode tn = devListView.GetNode(slaveGuid);
					primaryProject.SelectSVNodes(new ISVNode[] { tn }, false);

					ScanDeviceFilter filter = new ScanDeviceFilter();
					// Modules are matched by their raw configuration bytes instead of an ident
					// number. The lambda reads the target field on each call.
					filter.check = (IDeviceDescription device) => CheckModuleImportPossible(projectedSlave, target, node.IOConfig, device);

					importDialog = APEnvironment.DeviceMgr.GetCreateDeviceDialog(target, filter);

					Form form = importDialog as Form;
					FormClosedEventHandler formClosedHandler = (object sender, FormClosedEventArgs e) =>
					{
						// No DeviceCreated handler is attached on this path, so closing only
						// resets importDialog and brings back the scan form.
						importDialog = null;
						ScanDialog.Show(APEnvironment.FrameForm);
					};
					form.FormClosed += formClosedHandler;
					form.Show(APEnvironment.FrameForm);
				}
			}
		}
		private void RefreshModule(SlaveConfig projectedSlave, int projectHandle, Guid moduleGuid)
		{
			ProfibusData data = new ProfibusData();
			// Reads the slave's configuration again so that newly added modules appear in it.
			IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(projectHandle, projectedSlave.guid);
			SlaveConfig s = data.LoadSlaveConfig(info, true);

			int index = existingSlaves.IndexOf(projectedSlave);
			// Replaces the entry at the same index as projectedSlave, keeping the list order the
			// scan form relies on for its rows.
			existingSlaves[index] = s;

			ScanDialog.UpdateModel(s);
		}

		internal void ChangeDeviceTreeSelection(IProject project)
		{
			// Called when the user changes the project tree selection while the dialog is up, so
			// an open create-device dialog follows the new selection.
			target = GetSelectedObject(project);
			if (importDialog != null)
			{
				importDialog.ChangeTarget(target);
			}
		}

		private IMetaObject GetSelectedObject(IProject primaryProject)
		{
			if (primaryProject != null)
			{
				ISVNode[] nodes = primaryProject.SelectedSVNodes;
				if (nodes != null)
				{
					// Zero or several selected nodes give a null target, which both filter checks
					// reject.
					if (nodes.Length == 1)
					{
						return nodes[0].GetObjectToRead();
					}
				}
			}
			return null;
		}

		private bool CheckImportPossible(IMetaObject target, uint identNr, IDeviceDescription device)
		{
			// Only whole DP slave descriptions pass, never module descriptions, and only when a
			// target exists.
			if (   device.DeviceIdentification.Type == ModuleTypeIds.DpSlave
                && (device.DeviceIdentification is IModuleIdentification) == false
				&& target != null)
			{
				bool writeable = false;
				// A target is accepted if it is the root device itself or one of its configured
				// slaves. Any other tree node rejects every device.
				if (_rootDevice.MetaObject != null && target.ObjectGuid == _rootDevice.MetaObject.ObjectGuid)
				{
					writeable = true;
				}
				else
				{
					foreach (SlaveConfig slaveCfg in existingSlaves)
					{
						if (slaveCfg.guid == target.ObjectGuid)
						{
							writeable = true;
						}
					}
				}

				if (writeable)
				{
					foreach (IConnector connector in device.Connectors)
					{
                        ParameterSetAdapter psa = new ParameterSetAdapter(connector.HostParameterSet as IParameterSet2);
                        StructParameter prmData = psa.ReadStruct(SlaveParams.SlavePrmData.Id);
                        if (prmData.Exists)
                        {
                            // The identNumber component is two bytes, high byte first. For example
                            // the bytes 0x08 and 0x1A give 8*256+26 = 2074, which must equal the
                            // scanned ident number.
                            Array idNoBytes = prmData.ReadArray<byte>(SlavePrmDataComponents.identNumber.Name);
                            if (idNoBytes.Length == 2)
                            {
                                if (((byte[])idNoBytes)[0] * 256 + ((byte[])idNoBytes)[1] == identNr)
                                {
                                    // The first connector whose parameter data matches admits the
                                    // device. Connectors without that struct are skipped.
                                    return true;
                                }
                            }
                        }
                    }
				}
			}
			return false;
		}

        private bool CheckModuleImportPossible(SlaveConfig projectedSlave, IMetaObject target, IdentifierFormat ioConfig, IDeviceDescription device)
        {
            // The reverse of the slave check: only module descriptions pass.
            if (      device.DeviceIdentification.Type == ModuleTypeIds.DpSlave
                   && device.DeviceIdentification is IModuleIdentification
                   && target != null)
            {
                bool writeable = false;
                // A module may be inserted under the configured slave itself or under one of its
                // existing modules.
                if (target.ObjectGuid == projectedSlave.guid)
                {
                    writeable = true;
                }
                else
                {
                    foreach (ModuleDevice moduleDevice in projectedSlave.modules)
                    {
                        if (moduleDevice.guid == target.ObjectGuid)
                        {
                            writeable = true;
                        }
                    }
                }

                if (writeable)
                {
                    foreach (IConnector connector in device.Connectors)
                    {
                        IParameterSet2 ps = connector.HostParameterSet as IParameterSet2;
                        // Only the first connector that has a module index parameter decides. Its
                        // ConfigData bytes must equal the scanned identifier bytes exactly.
                        if (connector.HostParameterSet.GetParameter((long)ModuleParams.ModuleIndex.Id) != null)
                        {
                            ParameterSetAdapter psa = new ParameterSetAdapter(ps);
                            byte[] configData = (byte[])psa.ReadArray<byte>(ModuleParams.ConfigData.Id);
                            return ioConfig.IsEqual(configData);
                        }
                    }
                }
            }
            return false;
        }

		internal GsdFile LoadGsd(SlaveConfig slave)
		{
			if (slave != null)
			{
				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				if (primaryProject != null)
				{
					IDeviceManagerInfo dmInfo = APEnvironment.DeviceMgr.CreateInfo(primaryProject.Handle, slave.guid);
					// Returns null when the slave is null, no primary project is open, or the
					// slave's object is not a device.
					if (dmInfo != null && dmInfo.IsDevice)
					{
						return APEnvironment.ProfibusConfigController.GsdBuffer.GetGsd(dmInfo.Object as IDeviceObject);
					}
				}
			}
			return null;
		}

        internal bool CheckExtendedSIFenabled(GsdFile gsdFile, SlaveConfig slave)
        {
            // Extended special identifier formats are parsed by default when neither a GSD file
            // nor a slave is given.
            bool extendedSIFenabled = true;

            // check if extended SIF support should be switch off.

            if (gsdFile != null)
            {
                // If there is a GSD-file and it does not provide extended SIF support then switch of "extendedSIFenabled". 
                extendedSIFenabled = (gsdFile.Dpv1DataTypes && gsdFile.GetBoolProperty("dpv1_slave", false));
            }
            if (slave != null)
            {
                foreach (ModuleDevice moduleDevice in slave.modules)
                {
                    // Any module that has F-parameters turns extended parsing back on, even when
                    // the GSD file turned it off.
                    if (moduleDevice.module.fParam != null)
                    {
                        // If module uses extended parameter then we have to switch "extendedSIFenabled" on.
                        extendedSIFenabled = true;
                        break;
                    }
                }
            }

            return extendedSIFenabled;
        }
    }
    /// <summary>
    /// Adapts a predicate to the device catalogue filter interface. Whichever copy path opens the
    /// dialog assigns the predicate.
    /// </summary>
    internal class ScanDeviceFilter : IDeviceCatalogueFilter
	{
		internal Predicate<IDeviceDescription> check;

		#region IDeviceCatalogueFilter Members

		public bool Match(IDeviceDescription device)
		{
			try
			{
				// Any exception from the predicate counts as no match, including the
				// NullReferenceException raised when check was never set.
				return check(device);
			}
			catch (Exception) // descriptor not yet resolved?!?
			{
				return false;
			}
		}
		#endregion
	}

	/// <summary>
	/// One parsed identifier from a slave's configuration bytes. Exactly one of cfg or scfg is set
	/// by ScanIOConfig, and bytes holds that identifier's own raw slice.
	/// </summary>
	internal class IdentifierFormat
	{
		/// <summary>
		/// A single zero byte is treated as an empty slot. Only the identifier byte is tested, not
		/// cfg or scfg.
		/// </summary>
		internal bool IsEmpty { get {  return (bytes.Length == 1 && bytes[0] == 0); } }

		internal ConfigIdentifier cfg;
		internal SpecialConfigIdentifier scfg;
		internal LengthOctet inputLen;
		internal LengthOctet outputLen;
		internal byte[] inputDataTypes;
		internal byte[] outputDataTypes;
		internal byte[] manufacturedData;
		/// <summary>
		/// Defaults to an empty array so that IsEqual and IsEmpty never see null.
		/// </summary>
		internal byte[] bytes = new byte[0];

        internal string GetDescription()
        {
            string description = string.Empty;

            // A normal identifier has one data length shared by both directions. For example, a
            // word-structured identifier with inputs and outputs and length 2 gives "2 word in/out
            // ", trailing space included.
            if (cfg != null)
            {
                // VariableLengthConfig

                string format = cfg.WordStructureUsed ? "word" : "byte";

                if (cfg.HasInputs && cfg.HasOutputs)
                {
                    description += cfg.DataLength.ToString() + " " + format + " in/out ";
                }
                else
                {
                    if (cfg.HasInputs)
                    {
                        description += cfg.DataLength.ToString() + " " + format + " in ";
                    }
                    if (cfg.HasOutputs)
                    {
                        description += cfg.DataLength.ToString() + " " + format + " out ";
                    }
                }
            }
            else
            {
                // VariableLengthSpecialConfig

                if (!scfg.HasInputs && !scfg.HasOutputs)
                {
                    description = "empty";
                }
                else if (inputDataTypes == null && outputDataTypes == null)
                {
                    if (scfg.HasInputs)
                    {
                        string format = inputLen.WordStructure ? "word" : "byte";
                        description += inputLen.Length.ToString() + " " + format + " in ";
                    }
                    if (scfg.HasOutputs)
                    {
                        string format = outputLen.WordStructure ? "word" : "byte";
                        description += outputLen.Length.ToString() + " " + format + " out ";
                    }
                }
                else
                {
                    // In the extended path the arrays are always set but may be empty. With both
                    // empty, only manufacturer data can add text.
                    if (inputDataTypes != null && inputDataTypes.Length != 0)
                    {
                        foreach (byte b in inputDataTypes)
                        {
                            DPDataTypes dataType = (DPDataTypes)b;
                            description += dataType.ToString() + " ";
                        }
                        description += "in";
                    }
                    if (outputDataTypes != null && outputDataTypes.Length != 0)
                    {
                        if (inputDataTypes != null && inputDataTypes.Length != 0)
                        {
                            description += ", ";
                        }
                        foreach (byte b in outputDataTypes)
                        {
                            DPDataTypes dataType = (DPDataTypes)b;
                            description += dataType.ToString() + " ";
                        }
                        description += "out";
                    }
                }
                // Manufacturer bytes are appended after everything else, including after "empty",
                // for example "empty + 0x01, 0x02".
                if (manufacturedData != null && manufacturedData.Length != 0)
                {
                    // Always use '+' as a delimiter
                    description += " + " + CreateArrayHex(manufacturedData);
                }
            }

            return description;
        }
        internal static string CreateArrayHex(byte[] data)
        {
            StringBuilder builder = new StringBuilder();
            // Gives "0x01, 0xAB" for the bytes 1 and 171, and an empty string for an empty array.
            for (int i = 0; i < data.Length; i++)
            {
                builder.AppendFormat("0x{0:X2}", data[i]);

                if (i < data.Length - 1)
                {
                    builder.Append(", ");
                }
            }
            return builder.ToString();
        }
        internal bool IsEqual(IdentifierFormat other)
		{
			return IsEqual(other.bytes);
		}
		internal bool IsEqual(byte[] otherBytes)
		{
            return IsEqual(this.bytes, otherBytes);
		}

        /// <summary>
        /// Equal only when both arrays have the same length and the same bytes in order.
        /// </summary>
        internal static bool IsEqual(byte[] bytes, byte[] otherBytes)
        {
            if (bytes.Length == otherBytes.Length)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    if (bytes[i] != otherBytes[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
	}

	internal static class ScanIOConfig
	{
        /// <summary>
        /// Walks the configuration bytes identifier by identifier. Each one starts with an
        /// identifier byte and, in the special format, continues with length octets and
        /// manufacturer-specific bytes. It returns every identifier parsed, and sets invalidFormat
        /// to the identifier whose reading failed, or to null when all bytes were consumed.
        /// </summary>
        internal static List<IdentifierFormat> GetIOChannels(byte[] cfg, bool extendedSIFenabled, out IdentifierFormat invalidFormat)
        {
            List<IdentifierFormat> formats = new List<IdentifierFormat>();
            int i = 0;
            while (i < cfg.Length)
            {
                byte formatId;

                int formatStartByte = i;
                IdentifierFormat format = new IdentifierFormat();
                // Running past the end of cfg, or meeting a data type that GetDataTypeLen rejects,
                // jumps to the catch block below.
                try
                {
                    formatId = cfg[i++];

                    ConfigIdentifier id = new ConfigIdentifier(formatId);
                    if (id.IsSpecialIdentifierFormat)
                    {
                        SpecialConfigIdentifier specialId = new SpecialConfigIdentifier(formatId);
                        format.scfg = specialId;
                        LengthOctet outputLen = null;
                        // The output length octet comes before the input length octet. This read
                        // order must be kept.
                        if (specialId.HasOutputs)
                        {
                            outputLen = new LengthOctet(cfg[i++]);
                            format.outputLen = outputLen;
                        }
                        LengthOctet inputLen = null;
                        if (specialId.HasInputs)
                        {
                            inputLen = new LengthOctet(cfg[i++]);
                            format.inputLen = inputLen;
                        }
                        bool validExtendedFormat = (outputLen == null || outputLen.IsValidExtendedFormat) &&
                            (inputLen == null || inputLen.IsValidExtendedFormat);
                        // In extended parsing, data type bytes are assigned to outputs first until
                        // their declared length is covered, then to inputs. Bytes left after that
                        // are manufacturer data.
                        if (extendedSIFenabled && validExtendedFormat)
                        {
                            uint outputBytes = 0;
                            uint inputBytes = 0;
                            List<byte> manufacturerBytes = new List<byte>();
                            List<byte> inputDataTypesBytes = new List<byte>();
                            List<byte> outputDataTypesBytes = new List<byte>();

                            for (int j = 0; j < specialId.ManufacturerSpecificDataLength; j++)
                            {
                                if (specialId.HasOutputs &&
                                    outputBytes < outputLen?.Length)
                                {
                                    uint outputBytesSizeDiff = (uint)outputLen.Length - outputBytes;
                                    byte dataTypeByte = cfg[i++];
                                    DPDataTypes dataType = (DPDataTypes)dataTypeByte;
                                    // String types have no fixed size and use up all the remaining
                                    // length of that direction. For example, an output length of 3
                                    // followed by an OctetString type closes outputs at once.
                                    if (dataType == DPDataTypes.OctetString || dataType == DPDataTypes.VisibleString)
                                    {
                                        outputBytes += outputBytesSizeDiff;
                                    }
                                    else
                                    {
                                        // Fixed types add their size. For example, an output
                                        // length of 4 is covered by two Int16 type bytes of 2
                                        // each, and the next byte goes to inputs.
                                        outputBytes += GetDataTypeLen(dataType);
                                    }
                                    outputDataTypesBytes.Add(dataTypeByte);
                                }
                                else if (specialId.HasInputs &&
                                    inputBytes < inputLen?.Length)
                                {
                                    uint inputBytesSizeDiff = (uint)inputLen.Length - inputBytes;
                                    byte dataTypeByte = cfg[i++];
                                    DPDataTypes dataType = (DPDataTypes)dataTypeByte;
                                    if (dataType == DPDataTypes.OctetString || dataType == DPDataTypes.VisibleString)
                                    {
                                        inputBytes += inputBytesSizeDiff;
                                    }
                                    else
                                    {
                                        inputBytes += GetDataTypeLen(dataType);
                                    }
                                    inputDataTypesBytes.Add(dataTypeByte);
                                }
                                else
                                {
                                    manufacturerBytes.Add(cfg[i++]);
                                }
                            }
                            format.inputDataTypes = inputDataTypesBytes.ToArray();
                            format.outputDataTypes = outputDataTypesBytes.ToArray();
                            format.manufacturedData = manufacturerBytes.ToArray();
                            // The slice ends before i, the first byte of the next identifier, so
                            // it holds exactly this identifier's bytes.
                            format.bytes = Copy(cfg, formatStartByte, i);
                            formats.Add(format);
                        }
                        else
                        {
                            List<byte> manufacturerBytes = new List<byte>();
                            // Without extended parsing every following byte counts as manufacturer
                            // data, and the data type arrays stay null.
                            for (int j = 0; j < specialId.ManufacturerSpecificDataLength; j++)
                            {
                                manufacturerBytes.Add(cfg[i++]);
                            }
                            format.manufacturedData = manufacturerBytes.ToArray();
                            format.bytes = Copy(cfg, formatStartByte, i);
                            formats.Add(format);
                        }
                    }
                    else
                    {
                        // A normal identifier is only its one byte.
                        format.cfg = id;
                        format.bytes = Copy(cfg, formatStartByte, i);
                        formats.Add(format);
                    }
                }
                catch
                {
                    // error reading user data -> return what we have
                    format.bytes = Copy(cfg, formatStartByte, cfg.Length - 1);
                    // The partly read identifier is returned for display, and parsing stops at the
                    // first error.
                    invalidFormat = format;
                    return formats;
                }
            }
            invalidFormat = null;
            return formats;
        }
        private static byte[] Copy(byte[] cfg, int startByte, int endByte)
        {
            // The end index is exclusive. For example, a start of 3 and an end of 6 copy 3 bytes.
            int newLength = endByte - startByte;
            byte[] result = new byte[newLength];
            Array.Copy(cfg, startByte, result, 0, newLength);
            return result;
        }
		private static uint GetDataTypeLen(DPDataTypes dataType)
		{
			switch (dataType)
			{
			case DPDataTypes.Boolean:
				return 1;
			case DPDataTypes.Int8:
				return 1;
			case DPDataTypes.Int16:
				return 2;
			case DPDataTypes.Int32:
				return 4;
			case DPDataTypes.UInt8:
				return 1;
			case DPDataTypes.UInt16:
				return 2;
			case DPDataTypes.UInt32:
				return 4;
			case DPDataTypes.Float32:
				return 4;
			case DPDataTypes.VisibleString:
				// Both string types return 0 because GetIOChannels sizes them from the remaining
				// length and never calls this method for them.
				return 0;
			case DPDataTypes.OctetString:
				return 0;
			case DPDataTypes.Float32UInt8:
				return 5;
			case DPDataTypes.UInt8UInt8:
				return 2;
			case DPDataTypes.F_MessageTrailer4Byte:
				return 4;
			case DPDataTypes.F_MessageTrailer5Byte:
				return 5;
			default:
				// An unknown data type byte throws here, and GetIOChannels then reports that
				// identifier as invalid.
				throw new Exception("unhandled dataytpe: " + dataType.ToString());
			}
		}
	}

	internal class ScanTableModel: Controls.Controls.DefaultTreeTableModel
	{
		internal ScanTableModel()
		{
			// Adds four columns in this order. Only the station address column gets true as its
			// last argument.
			AddColumn("Station Address",
				System.Windows.Forms.HorizontalAlignment.Left,
				Controls.Controls.LabelTreeTableViewRenderer.NormalString,
				Controls.Controls.TextBoxTreeTableViewEditor.TextBox,
				true);
			AddColumn("Ident Nr",
				System.Windows.Forms.HorizontalAlignment.Left,
				Controls.Controls.LabelTreeTableViewRenderer.NormalString,
				Controls.Controls.TextBoxTreeTableViewEditor.TextBox,
				false);
			AddColumn("State",
				System.Windows.Forms.HorizontalAlignment.Left,
				Controls.Controls.IconLabelTreeTableViewRenderer.NormalString,
				Controls.Controls.TextBoxTreeTableViewEditor.TextBox,
				false);
            AddColumn("Config",
                System.Windows.Forms.HorizontalAlignment.Left,
                Controls.Controls.LabelTreeTableViewRenderer.NormalString,
                Controls.Controls.TextBoxTreeTableViewEditor.TextBox,
                false);
        }
	}
}
