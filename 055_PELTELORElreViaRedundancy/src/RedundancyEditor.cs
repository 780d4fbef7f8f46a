using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.RedundancyObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Redundancy
{
    #region Enumerations

    #region Redundancy State Enums

    /// <summary>
    /// Redundancy State property
    /// (see also the Redundancy Basic library documentation;
    /// redundancy state diagram and description of RedPLC-Basic:DiagRedState USINT)
    /// </summary>
    public enum RedundancyState : short
    {
        /// <summary>
        /// Negative value for unknown
        /// </summary>
        [ReleasedEnumMember]
        UNKNOWN
        = -1,
        /// <summary>
        /// State RS_START
        /// </summary>
        [ReleasedEnumMember]
        RS_START
        = 0,
        /// <summary>
        /// State RS_SYNCHRO
        /// </summary>
        [ReleasedEnumMember]
        RS_SYNCHRO
        = 1,
        /// <summary>
        /// State RS_CYCLE_ACTIVE
        /// </summary>
        [ReleasedEnumMember]
        RS_CYCLE_ACTIVE
        = 2,
        /// <summary>
        /// State RS_CYCLE_STANDBY
        /// </summary>
        [ReleasedEnumMember]
        RS_CYCLE_STANDBY
        = 3,
        /// <summary>
        /// State RS_CYCLE_STANDALONE
        /// </summary>
        [ReleasedEnumMember]
        RS_CYCLE_STANDALONE
        = 4,
        /// <summary>
        /// State RS_CYCLE_ERROR
        /// </summary>
        [ReleasedEnumMember]
        RS_CYCLE_ERROR
        = 5,
        /// <summary>
        /// State RS_SIMULATION
        /// </summary>
        [ReleasedEnumMember]
        RS_SIMULATION
        = 6,
        /// <summary>
        /// State RS_BOOTUP_ERROR
        /// </summary>
        [ReleasedEnumMember]
        RS_BOOTUP_ERROR
        = 7,
        /// <summary>
        /// State RS_SHUTDOWN_ACTIVE
        /// </summary>
        [ReleasedEnumMember]
        RS_SHUTDOWN_ACTIVE
        = 8,
        /// <summary>
        /// State RS_SHUTDOWN_STANDBY
        /// </summary>
        [ReleasedEnumMember]
        RS_SHUTDOWN_STANDBY
        = 9,
        /// <summary>
        /// State RS_SYNCHRO_ERROR
        /// </summary>
        [ReleasedEnumMember]
        RS_SYNCHRO_ERROR
        = 10,
        /// <summary>
        /// State RS_SIMULATION_START
        /// </summary>
        [ReleasedEnumMember]
        RS_SIMULATION_START
        = 11,
        /// <summary>
        /// State RS_NO_LICENSE
        /// </summary>
        [ReleasedEnumMember]
        RS_NO_LICENSE
        = 12,
        /// <summary>
        /// Additional state: driver can report component not loaded
        /// </summary>
        [ReleasedEnumMember]
        COMPONENT_NOT_LOADED
        = 255,
    }

    #endregion

    #endregion

    #region Interfaces

    #region Services

    #region RedundancyServiceHandler

    /// <summary>
    /// Interface of redundancy service handler
    /// </summary>
    [ReleasedInterface]
    public interface IRedundancyServiceHandler
    {
        /// <summary>
        /// Begins write settings.
        /// </summary>
        /// <param name="callback">Call-back object once settings have been written.</param>
        /// <param name="state">User supplied state object.</param>
        /// <param name="settings">Redundancy object parameters to be written to PLC.</param>
        /// <param name="stBootapplication">Boot application to be written to PLC.</param>
        /// <param name="uiLockTimeout">Lock timeout for the application.</param>
        /// <param name="bPlc1">First PLC in redundant system to write settings to.</param>
        IAsyncResult BeginWriteSettings(AsyncCallback callback, object state, IRedundancySettings settings, string stBootapplication, uint uiLockTimeout, bool bPlc1);
        /// <summary>
        /// Ends write settings.
        /// </summary>
        /// <param name="result">Status object.</param>
        bool EndWriteSettings(IAsyncResult result);
        /// <summary>
        /// Begins read settings.
        /// </summary>
        /// <param name="callback">Call-back object once settings have been read.</param>
        /// <param name="state">User supplied state object.</param>
        IAsyncResult BeginReadSettings(AsyncCallback callback, object state);
        /// <summary>
        /// Ends read settings.
        /// </summary>
        /// <param name="result">Status object.</param>
        IRedundancySettings EndReadSettings(IAsyncResult result);
    }

    /// <summary>
    /// Interface of redundancy service handler including read redundancy state
    /// </summary>
    [ReleasedInterface]
    public interface IRedundancyServiceHandler2 : IRedundancyServiceHandler
    {
        /// <summary>
        /// Begins read redundancy state.
        /// </summary>
        /// <param name="callback">Call-back object once state has been read.</param>
        /// <param name="state">User supplied state object.</param>
        IAsyncResult BeginReadRedundancyState(AsyncCallback callback, object state);
        /// <summary>
        /// Ends read redundancy state.
        /// </summary>
        /// <param name="result">Status object.</param>
        RedundancyState EndReadRedundancyState(IAsyncResult result);
        /// <summary>
        /// Begins switch active to standby.
        /// </summary>
        /// <param name="callback">Call-back object once state has been changed.</param>
        /// <param name="state">User supplied state object.</param>
        IAsyncResult BeginSwitchActiveToStandby(AsyncCallback callback, object state);
        /// <summary>
        /// Ends switch active to standby.
        /// </summary>
        /// <param name="result">Status object.</param>
        bool EndSwitchActiveToStandby(IAsyncResult result);
        /// <summary>
        /// Begins switch passive to simulation.
        /// </summary>
        /// <param name="callback">Call-back object once state has been changed.</param>
        /// <param name="state">User supplied state object.</param>
        IAsyncResult BeginSwitchPassiveToSimulation(AsyncCallback callback, object state);
        /// <summary>
        /// Ends switch passive to simulation.
        /// </summary>
        /// <param name="result">Status object.</param>
        bool EndSwitchPassiveToSimulation(IAsyncResult result);
        /// <summary>
        /// Begins synchronize.
        /// </summary>
        /// <param name="callback">Call-back object once synchronization has been executed.</param>
        /// <param name="state">User supplied state object.</param>
        IAsyncResult BeginSynchronize(AsyncCallback callback, object state);
        /// <summary>
        /// Ends synchronize.
        /// </summary>
        /// <param name="result">Status object.</param>
        bool EndSynchronize(IAsyncResult result);
    }

    /// <summary>
    /// Interface of redundancy service handler
    /// for restore of redundancy state from simulation/standalone to redundant state
    /// </summary>
    [ReleasedInterface]
    public interface IRedundancyServiceHandler3 : IRedundancyServiceHandler2, IRedundancyServiceHandler
    {
        /// <summary>
        /// Begins switch simulation to standalone.
        /// </summary>
        /// <param name="callback">Call-back object once state has been changed.</param>
        /// <param name="state">User supplied state object.</param>
        IAsyncResult BeginSwitchSimulationToStandalone(AsyncCallback callback, object state);
        /// <summary>
        /// Ends switch simulation to standalone.
        /// </summary>
        /// <param name="result">Status object.</param>
        bool EndSwitchSimulationToStandalone(IAsyncResult result);
        /// <summary>
        /// Begins switch simulation to active.
        /// </summary>
        /// <param name="callback">Call-back object once state has been changed.</param>
        /// <param name="state">User supplied state object.</param>
        IAsyncResult BeginSwitchSimulationToActive(AsyncCallback callback, object state);
        /// <summary>
        /// Ends switch simulation to active.
        /// </summary>
        /// <param name="result">Status object.</param>
        bool EndSwitchSimulationToActive(IAsyncResult result);
    }

    /// <summary>
    /// Interface of redundancy online manager
    /// </summary>
    [ReleasedInterface]
    public interface IRedundancyOnlineManager
    {
        /// <summary>
        /// Creates a redundancy service handler.
        /// </summary>
        /// <param name="onlineDevice">The device that requests redundancy service.</param>
        IRedundancyServiceHandler CreateRedundancyServiceHandler(IOnlineDevice onlineDevice);
    }

    #endregion

    #endregion

    #region Object Factory

    /// <summary>
    /// Interface of object factory to create GUI of redundancy settings tabs
    /// </summary>
    [ReleasedInterface]
    public interface IRedundancySettingsTabFactory
    {
        /// <summary>
        /// Create GUI of a redundancy setting tab.
        /// </summary>
        /// <param name="settingsPage">Redundancy setting page the tab belongs to.</param>
        IRedundancySettingsTab Create(IRedundancySettingsPage settingsPage);
    }

    /// <summary>
    /// Interface of object factory to create redundancy editor page
    /// </summary>
    [ReleasedInterface]
    public interface IRedundancyEditorPageFactory
    {
        /// <summary>
        /// Create a GUI of redundancy editor page.
        /// </summary>
        /// <param name="editorFrame">Redundancy editor frame.</param>
        IBaseRedundancyEditor Create(IRedundancyEditorFrame editorFrame);
    }

    #endregion

    #region Other Redundancy Stuff

    /// <summary>
    /// Interface of redundancy editor page
    /// </summary>
    [ReleasedInterface]
    public interface IBaseRedundancyEditor
    {
        /// <summary>
        /// Array of IRedundancyEditorPage.
        /// </summary>
        IRedundancyEditorPage[] Pages { get; }

        /// <summary>
        /// Reloads the redundancy editor.
        /// </summary>
        void Reload();

        /// <summary>
        /// Saves values from editor to redundancy configurator page.
        /// </summary>
        /// <param name="bCommit">True if values shall be committed.</param>
        void Save(bool bCommit);
    }

    /// <summary>
    /// Redundancy settings page interface
    /// </summary>
    [ReleasedInterface]
    public interface IRedundancySettingsPage : IEditorPage
    {
        /// <summary>
        /// Event emitted if ready to read settings from redundancy object.
        /// </summary>
        event ReadWriteSettingsEventHandler ReadSettings;
        /// <summary>
        /// Event emitted if ready to write settings to redundancy object.
        /// </summary>
        event ReadWriteSettingsEventHandler WriteSettings;
        /// <summary>
        /// Gets the metaobject of the setting page's device configuration.
        /// </summary>
        /// <param name="bToModify">True if pages uses a modifyable object.</param>
        IMetaObject GetMetaObject(bool bToModify);
        /// <summary>
        /// Gets the redundancy object of the setting page.
        /// </summary>
        /// <param name="bToModify">True if pages uses a modifyable object.</param>
        IRedundancyObject GetRedundancyObject(bool bToModify);
        /// <summary>
        /// Gets the device object of the setting page.
        /// </summary>
        /// <param name="bToModify">True if pages uses a modifyable object.</param>
        IDeviceObject GetDeviceObject(bool bToModify);
        /// <summary>
        /// Gets the active IEditorPage of the IRedundancySettingsPage.
        /// </summary>
        IEditorPage GetActiveTabPage();
        /// <summary>
        /// Re-read settings of the active redundancy settings page.
        /// </summary>
        void Reload();
        /// <summary>
        /// Write settings of the active redundancy settings page.
        /// </summary>
        /// <param name="bCommit">True if values shall be committed.</param>
        void Save(bool bCommit);
    }

    /// <summary>
    /// Interface of redundancy editor frame
    /// </summary>
    [ReleasedInterface]
    public interface IRedundancyEditorFrame
    {
        /// <summary>
        /// All IEditorPage instances of the IRedundancyEditorFrame.
        /// </summary>
        IEditorPage[] Pages { get; }

        /// <summary>
        /// All IBaseDeviceEditor instances of the IRedundancyEditorFrame.
        /// </summary>
        IBaseDeviceEditor[] BaseDeviceEditors { get; }

        /// <summary>
        /// All IBaseRedundancyEditor instances of the IRedundancyEditorFrame.
        /// </summary>
        IBaseRedundancyEditor[] BaseRedundancyEditors { get; }

        /// <summary>
        /// Gets the device configuration metaobject.
        /// </summary>
        /// <param name="bToModify">True if editor needs a modifyable object.</param>
        IMetaObject GetMetaObject(bool bToModify);

        /// <summary>
        /// Gets the redundancy object.
        /// </summary>
        /// <param name="bToModify">True if pages uses a modifyable object.</param>
        IRedundancyObject GetRedundancyObject(bool bToModify = false);

        /// <summary>
        /// Gets the device object.
        /// </summary>
        /// <param name="bToModify">True if pages uses a modifyable object.</param>
        IDeviceObject GetDeviceObject(bool bToModify);

        /// <summary>
        /// Gets the currently active editor page in frame.
        /// </summary>
        IEditorPage GetActiveEditorPage();

        /// <summary>
        /// Reloads all redundancy editors of the frame.
        /// </summary>
        void Reload();

        /// <summary>
        /// Saves all redundancy editors of the frame
        /// </summary>
        /// <param name="bCommit">True if values shall be committed.</param>
        void Save(bool bCommit);
    }

    /// <summary>
    /// Redundancy settings tab interface
    /// </summary>
    [ReleasedInterface]
    public interface IRedundancySettingsTab : IEditorPage
    {
        /// <summary>
        /// Reloads the frame.
        /// </summary>
        void Reload();

        /// <summary>
        /// Saves values from frame to redundancy configurator page.
        /// </summary>
        /// <param name="bCommit">True if values shall be committed.</param>
        void Save(bool bCommit);
    }

    #endregion

    #endregion

    #region Delegates

    /// <summary>
    /// Delegate for reading or writing redundancy settings from/to the redundancy object
    /// </summary>
    [ReleasedDelegate]
    public delegate void ReadWriteSettingsEventHandler(object sender, ReadWriteSettingsEventArgs e);

    #endregion

    #region Event classes

    /// <summary>
    /// Reporting events about whether to read or write the redundancy settings
    /// </summary>
    [ReleasedClass]
    public class ReadWriteSettingsEventArgs : EventArgs
    {
        /// <summary>
        /// The three fields are set only in the constructor and have no setters, so every handler
        /// raised with one instance sees the same project and controller pair. A handler cannot
        /// change what later handlers of the same event receive.
        /// </summary>
        private int _nProjectHandle;
        /// <summary>
        /// Guid is a value type, so this field holds its own copy of the identifier. Later changes
        /// to the caller's variable do not reach the event arguments.
        /// </summary>
        private Guid _guidDeviceObjectPlc1;
        /// <summary>
        /// The constructor does not check the second identifier against the first. A pair with
        /// equal Guids is stored as given, and handlers that need two distinct controllers have to
        /// test for it themselves.
        /// </summary>
        private Guid _guidDeviceObjectPlc2;
        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="nProjectHandle">The projecthandle of the calling plugin.</param>
        /// <param name="guidDeviceObjectPlc1">The DeviceObject of PLC1.</param>
        /// <param name="guidDeviceObjectPlc2">The DeviceObject of PLC2.</param>
        public ReadWriteSettingsEventArgs(int nProjectHandle, Guid guidDeviceObjectPlc1, Guid guidDeviceObjectPlc2)
            : base()
        {
            // The handle is stored without any range check. Zero, negative or stale handles reach
            // the handlers unchanged, so resolving the project and handling failure falls to the
            // receiver.
            _nProjectHandle = nProjectHandle;
            // Position decides the role. The first argument is always exposed as DeviceObjectPlc1,
            // and the constructor never reorders the pair, so swapping the arguments at a call
            // site silently swaps which controller each handler treats as PLC1.
            _guidDeviceObjectPlc1 = guidDeviceObjectPlc1;
            // No value is rejected here. Guid.Empty or an identifier with no matching device
            // object is kept as given, and handlers must cope with a lookup that finds nothing.
            _guidDeviceObjectPlc2 = guidDeviceObjectPlc2;
        }
        /// <summary>
        /// The projecthandle, passed to the event.
        /// </summary>
        public int ProjectHandle
        {
            // Returns the value passed to the constructor, unchanged for the lifetime of the
            // instance.
            get { return _nProjectHandle; }
        }
        /// <summary>
        /// The DeviceObject of PLC1, passed to the event.
        /// </summary>
        public Guid DeviceObjectPlc1
        {
            // Returns a copy of the stored identifier. Handlers cannot alter the value seen by
            // other subscribers through this property.
            get { return _guidDeviceObjectPlc1; }
        }
        /// <summary>
        /// The DeviceObject of PLC2, passed to the event.
        /// </summary>
        public Guid DeviceObjectPlc2
        {
            // Returns a copy of the stored identifier for the second controller, fixed at
            // construction like the other two properties.
            get { return _guidDeviceObjectPlc2; }
        }
    }

    #endregion
}
