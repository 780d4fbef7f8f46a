using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.IniFile;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CanEdsFile;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.ControlsContrib;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages;
using PELTELOR.ElreVia.Utilities;

using static PELTELOR.ElreVia.DeviceEditorCANbusDevice.ConfigVersionManager;
using static PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation.ConfigHelperSimpleSlave;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.XmlSerializerGenerated;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety;
using PELTELOR.ElreVia.Core.Parameters;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    public class CANBusLocalDeviceEditor : IConnectorEditor
    {
        IConnectorEditorFrame _frame;
        GeneralConfigurationPage _configPage;
        /// <summary>
        /// Non-null only after Reload took the old-profile path; Pages and Save then use the old
        /// implementation instead of the three new pages.
        /// </summary>
        OldImplementation.EditorPages.GeneralConfigurationPage _configpageold = null;
        ObjectDictionaryPage _ODPage;
        PDOPage _PDOPage;

        /// <summary>
        /// True while Save writes the configuration, so parameter-change events raised by that
        /// write are ignored in _frame_ParameterChanged.
        /// </summary>
        bool _bInSave;

        /// <summary>
        /// Safety editor registered in Exchange.dtSafeEditorByGuid under the same device's meta
        /// object GUID; null when the frame has no device, the device has no meta object, or no
        /// safety editor is registered.
        /// </summary>
        public CANopenSafetySlaveDeviceEditor SafetyEditor
        {
            get
            { 
                CANopenSafetySlaveDeviceEditor result = null;
                var device = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                if (device != null && device.MetaObject != null)
                {
                    Exchange.dtSafeEditorByGuid.TryGetValue(device.MetaObject.ObjectGuid, out result);
                }
                return result;
            }
        }

        public ConfiguratorOptions ConfigOptions { get; private set; }

        public CANSlaveParameter SlaveParameter { get; set; }

        public CANBusLocalDeviceEditor()
        {
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }
        #region IConnectorEditor Members

        public int ConnectorId
        {
            get;
            set;
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _frame;
            }
            set
            {
                // The indexer is used when the GUID is already present, so a later editor for the
                // same device replaces the earlier one instead of Add throwing on a duplicate key.
                if (value != null)
                {
                    var deviceObject = value.GetAssociatedDeviceObject(false);
                    if(deviceObject != null && deviceObject.MetaObject != null)
                    {
                        if (Exchange.dtUnsafeEditorByGuid.ContainsKey(deviceObject.MetaObject.ObjectGuid))
                        {
                            Exchange.dtUnsafeEditorByGuid[deviceObject.MetaObject.ObjectGuid] = this;
                        }
                        else
                        {
                            Exchange.dtUnsafeEditorByGuid.Add(deviceObject.MetaObject.ObjectGuid, this);
                        }
                    }
                }
                // Pages that already exist get the new frame, null included, before the editor's
                // own reference changes.
                if(_configPage != null)
                {
                    _configPage.ConnectorEditorFrame = value;
                }
                if (_configpageold != null)
                {
                    _configpageold.ConnectorEditorFrame = value;
                }
                if(_ODPage != null)
                {
                    _ODPage.ConnectorEditorFrame = value;
                }
                if(_PDOPage != null)
                {
                    _PDOPage.ConnectorEditorFrame = value;
                }
                // A null value detaches the handler from the current frame and returns before
                // _frame is assigned, so _frame keeps its old reference.
                if (value == null)
                {
                    _frame.ParameterChanged -= new ParameterChangedEventHandler(_frame_ParameterChanged);
                    return;
                }
                _frame = value;
                _frame.ParameterChanged += new ParameterChangedEventHandler(_frame_ParameterChanged);
            }
        }

        public bool HideGenericEditor
        {
            get { return true; }
        }

        /// <summary>
        /// Only one page set is shown: the old general page alone once the old path has run,
        /// otherwise the general, object dictionary and PDO pages in that order.
        /// </summary>
        public IEditorPage[] Pages
        {
            get 
            {
                if (_configpageold != null)
                {
                    return new IEditorPage[] { _configpageold };
                }
                else
                {
                    return new IEditorPage[] { _configPage, _ODPage, _PDOPage };
                } 
            }
        }

        public void Reload()
        {
            var connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);

            ConfigOptions = new ConfiguratorOptions(connector);
          
            var verConfigVersion = GetConfigVersion(connector.GetDeviceObject());
            /// create here a special CANSlaveParameterConfiguration for a CANops Safety Slave not in Safety-Mode
            /// there will be derived Members: e.g. virtual Properties even in UnsafeMode
            if (SlaveParameter == null)
            {
                // A safety editor registered for the same device turns the parameter into a
                // SafetyCANSlaveParameter that holds that editor.
                if (SafetyEditor != null)
                {
                    SlaveParameter = new SafetyCANSlaveParameter(this, SafetyEditor);
                }
                else
                {
                    SlaveParameter = new CANSlaveParameter(this);    
                }
            }

            if (verConfigVersion != null && verConfigVersion >= new Version(3, 5, 4, 0))
            {
                SlaveParameter.ReadConfig(connector);

                // New-style pages are created once and reused; each reload rebinds frame,
                // connector id and editor before the page reloads itself.
                if(_configPage == null)
                {
                    _configPage = new GeneralConfigurationPage();
                }
                _configPage.ConnectorEditorFrame = ConnectorEditorFrame;
                _configPage.ConnectorId = ConnectorId;
                _configPage.Editor = this;
                _configPage.Reload();


                if(_ODPage == null)
                {
                    _ODPage = new ObjectDictionaryPage();
                }
                _ODPage.ConnectorEditorFrame = ConnectorEditorFrame;
                _ODPage.ConnectorId = ConnectorId;
                _ODPage.Editor = this;
                _ODPage.Reload();

                if(_PDOPage == null)
                    _PDOPage = new PDOPage();
                _PDOPage.Editor = this;
                _PDOPage.ConnectorId = ConnectorId;
                _PDOPage.ConnectorEditorFrame = ConnectorEditorFrame;
                _PDOPage.Reload();
            }
            else
            {
                // old handling, just used with old profiles 
                OldImplementation.ConfigHelperSimpleSlave.ReadConfig(connector, SlaveParameter);
                // On this path the old page is recreated on every reload.
                _configpageold = new OldImplementation.EditorPages.GeneralConfigurationPage();
                _configpageold.ConnectorEditorFrame = ConnectorEditorFrame;
                _configpageold.ConnectorId = ConnectorId;
                _configpageold.Editor = this;
                _configpageold.Reload();
            }
        }

        public void Save(bool bCommit)
        {
            // Nothing is written unless committing with a change flagged on SlaveParameter.
            if (bCommit && SlaveParameter.bChanged)
            {
                _bInSave = true;
                var connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (connector != null)
                {
                    // The write path follows the page set Reload chose, so data read by the old
                    // helper is written back by it.
                    if (_configpageold != null)
                    {
                        OldImplementation.ConfigHelperSimpleSlave.SaveConfig(connector, SlaveParameter);
                    }
                    else
                    {
                        SlaveParameter.SaveConfig(connector);
                    }
                    
                }
                // The change flag is reset and _bInSave cleared even when no connector was
                // returned.
                SlaveParameter.bChanged = false;
                _bInSave = false;
            }
        }

        void _frame_ParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // Events are ignored during a save, before any configuration with an object dictionary
            // is loaded, and for parameters with no IO channel.
            if(_bInSave)
                return;
            if(SlaveParameter == null || SlaveParameter.OD == null)
                return;
            if (e == null || e.Parameter == null || e.Parameter.ChannelType == ChannelType.None)
                return;
            uint uiODIndex;
            int nSubIndex;
            ISimpleObject obj = null;
            // For this editor's own connector the parameter id decodes straight to the OD entry
            // that takes the description.
            if (e.ConnectorId == ConnectorId)
            {
                ParameterHelper.DecodeObjectRelatedParamId(e.Parameter.Id, false, out uiODIndex, out nSubIndex);
                obj = SlaveParameter.OD.GetObject(uiODIndex, nSubIndex) as ISimpleObject;
            }
            else if (SafetyEditor != null && SafetyEditor.ConnectorId == e.ConnectorId)
            {
                // For the safety editor's connector the id is decoded with the other flag, and the
                // entry found is read as a PDO mapping entry whose mapped object takes the
                // description.
                ParameterHelper.DecodeObjectRelatedParamId(e.Parameter.Id, true, out uiODIndex, out nSubIndex);
                var altObj = new PDOMappingEntry();
                ISimpleObject so = SlaveParameter.OD.GetObject(uiODIndex, nSubIndex) as ISimpleObject;
                if (so != null)
                {
                    altObj.ReadFromOD(SlaveParameter.OD, so);
                    obj = altObj.MappedObj;
                }
            }
            else
            {
                return;
            }
            // An id that resolves to no simple object leaves the OD unchanged.
            if (obj != null)
            {
                obj.IoChannelDescription = ParameterHelper.ReadChannelDescription(e.Parameter as IParameter8);
            }
        }

        public IEditorPage Select(long lPosition, int nOffset, int nLength)
        {
            
            // An offset of -1 selects nothing; otherwise the first EditorPageBase page whose
            // TrySelection accepts the position is returned, or null when none does.
            if (nOffset != -1)
            {
                foreach (var page in Pages)
                {
                    if (page is EditorPageBase)
                    {
                        if ((page as EditorPageBase).TrySelection(lPosition, (short)nOffset, nLength))
                        {
                            return page;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns 0 for any pair, so all positions compare as equal.
        /// </summary>
        public int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2)
        {
            return 0;
        }
        #endregion
    }
}
