using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Localization;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.Loader;
using Evsatro.Devices.Configurations.Helpers;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;

namespace Hadron.ModulePages
{
   /// <summary>
   /// ModulePage for CpuParameters
   /// </summary>
   public partial class CpuParametersControl : UserControl, IHasAssociatedOnlineHelpTopic, ICpuPageControl
   {
      private readonly IDeviceEditorFrame _deviceEditorFrame;
      private FormParameterLoader _loader;

      /// <summary>
      /// Initializes a new instance of the <see cref="CpuParametersControl"/> class.
      /// </summary>
      /// <param name="deviceEditorFrame">Interface to DeviceEditorFrame.</param>
      public CpuParametersControl(IDeviceEditorFrame deviceEditorFrame)
      {
         InitializeComponent();

         _deviceEditorFrame = deviceEditorFrame;

         // Create deviceAdaptor that binds the CpuParameters interface
         var cpuParametersAdaptor = AP.Deps.DeviceAdapterFactory.Create();
         cpuParametersAdaptor.AddDeviceBindType(typeof(Hadron.Bindings.CpuBinding));

         _loader = new FormParameterLoader(cpuParametersAdaptor, deviceEditorFrame.Editor, errorProvider, 0);

         _loader.LoadControl("StartAppAfterWatchdog", cboStartAppAfterWatchdog, lblStartAppAfterWatchdog);
         _loader.LoadControl("HotSwap", cboHotSwap, lblHotSwap);
      }

      /// <summary>
      /// Delivers the online-help keyword for this page.
      /// </summary>
      /// <returns>null</returns>
      public string GetOnlineHelpKeyword()
      {
         return null;
      }

      /// <summary>
      /// Delivers the online-help URL for this page.
      /// </summary>
      /// <returns>Resource locator into htm file.</returns>
      [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
      public string GetOnlineHelpUrl()
      {
         var helpfile = "Veltebex.Hadron.chm";
         return string.Format(CultureInfo.InvariantCulture, "{0}::/General_Parameters.htm", helpfile);
      }

      /// <summary>
      /// Reload the page
      /// </summary>
      public void Reload()
      {
         _loader.Reload();
         // The checkbox parameters are not bound through the loader, so they are reloaded
         // separately after it.
         ReloadMessagePerTask();
         ReloadEnableRetainPersistentInFB();
      }

      /// <summary>
      /// Save the changes
      /// </summary>
      public void Save()
      {
         // The two checkboxes are written immediately when they change, so only the loader's
         // controls are saved here.
         _loader.Save();
      }

      /// <summary>
      /// Determines whether a substring can be selected.
      /// </summary>
      /// <param name="position">Start position of substring.</param>
      /// <param name="length">Length of substring.</param>
      /// <returns><c>True</c> if control contains a substring starting at <paramref name="position"/> with <paramref name="length"/> chars.</returns>
      [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
      public bool CanSelectPosition(long position, int length)
      {
         // Only the loader's controls can be selected; length is not used.
         return _loader.CanSelect(position);
      }

      /// <summary>
      /// Selects a substring.
      /// </summary>
      /// <param name="position">Start position of substring.</param>
      /// <param name="length">Length of substring.</param>
      [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
      public void SelectPosition(long position, int length)
      {
         _loader.Select(position);
      }

      #region Code added for ELREVIA 3.5.17.x related to some Nextobus specific settings (ERAC3-5849)

      /// <summary>
      /// Protocol Stub for Nextobus project.
      /// </summary>
      /// <returns>Protocol.</returns>
      private IMetaObjectStub GetNextoBusStub()
      {
         var editor = _deviceEditorFrame.Editor;

         // Reads from the parent of the edited object, not the edited object itself.
         return AP.Deps.ObjectMgr.GetMetaObjectStub(editor.ProjectHandle, editor.GetObjectToRead().ParentObjectGuid);
      }

      private bool IsNextoBusConnector(PELTELOR.ElreVia.DeviceObject.IConnector connector)
      {
         // Both module type and interface name must match for a connector to be used.
         return connector.ModuleType == 40064 && connector.Interface == "Nexto.MII";
      }

      /// <summary>
      /// Reload Message Per Task parameter.
      /// </summary>
      private void ReloadMessagePerTask()
      {
         try
         {
            // Detached while Checked is set from the device, so the programmatic change does not
            // call the save handler and write the value straight back. Removing a handler that is
            // not attached does nothing, so the first call is fine.
            cbMessagePerTask.CheckedChanged -= new EventHandler(OnMessagePerTaskValueChanged);

            var dataElement = new CodeBase.Objects.DeviceEditor(GetNextoBusStub()).GetDataElement(IsNextoBusConnector, 0x30025200, null, false);

            if (dataElement != null)
            {
               var converter = AP.Deps.LanguageModelMgr.GetConverterFromIEC();
               cbMessagePerTask.Checked = converter.GetBoolean(dataElement.Value);
               cbMessagePerTask.Enabled = true;
            }
            else
               cbMessagePerTask.Enabled = false;
         }
         finally
         {
            // Re-attached in finally so the checkbox keeps saving even if the lookup throws.
            cbMessagePerTask.CheckedChanged += new EventHandler(OnMessagePerTaskValueChanged);
         }
      }

      /// <summary>
      /// Save Message Per Task parameter.
      /// </summary>
      [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
      private void SaveMessagePerTask()
      {
         try
         {
            var editor = new CodeBase.Objects.DeviceEditor(GetNextoBusStub());
            var dataElement = editor.GetDataElement(IsNextoBusConnector, 0x30025200, null, true);

            if (dataElement != null)
            {
               // Stores "True" or "False". If the element is missing, nothing is written and the
               // editor is not saved.
               dataElement.Value = cbMessagePerTask.Checked ? true.ToString() : false.ToString();

               editor.Save(true);
            }
         }
         catch (PELTELOR.ElreVia.UserManagement.PermissionNotGrantedException)
         {
            // On a permission denial the checkbox is reverted to the stored value. Other
            // exceptions propagate to the caller.
            ReloadMessagePerTask();
         }
      }

      /// <summary>
      /// OnCheckChanged for Message Per Task parameter.
      /// </summary>
      private void OnMessagePerTaskValueChanged(object sender, EventArgs e)
      {
         SaveMessagePerTask();
      }
      #endregion

      #region Code added to Enable Retain Persistent in FB_Init

      /// <summary>
      /// Read if parameter ENABLE_RETAIN_PERSISTENT_IN_FB is set or not to the device, and set the value in the checkbox.
      /// </summary>
      private void ReloadEnableRetainPersistentInFB()
      {
         try
         {
            cbGenerateFbInit.CheckedChanged -= new EventHandler(OnEnableRetainPersistentInFBChanged);
            var iecConverter = AP.Deps.LanguageModelMgr.GetConverterFromIEC();

            var dataElement = AP.Deps.DeviceEditorWrapperFactory.GetDataElement(ParameterHelper.GetMasterToolConnector(_deviceEditorFrame.GetDeviceObject(false)), 0x8500000F, null);


            if (dataElement != null)
            {
               // A hidden parameter is reset to its default and its checkbox hidden. The checkbox
               // still reflects the reset value.
               if (ParameterHelper.IsHidden(dataElement))
               {
                  dataElement.Value = dataElement.DefaultValue;
                  cbGenerateFbInit.Visible = false;
               }
               cbGenerateFbInit.Checked = iecConverter.GetBoolean(dataElement.Value);
            }
            else
            {
               // A missing parameter hides the checkbox, whereas a missing message-per-task
               // element only disables its checkbox.
               cbGenerateFbInit.Visible = false;
            }
         }
         finally
         {
            cbGenerateFbInit.CheckedChanged += new EventHandler(OnEnableRetainPersistentInFBChanged);
         }
      }

      /// <summary>
      /// Set the parameter. When checked, create VarDecls and Implementation if neither exists in the project;
      /// when unchecked, remove them from the project.
      /// </summary>
      private void SaveEnableRetainPersistentInFB()
      {
         // Starts true and is cleared only after the parameter value is written. A missing
         // parameter or a permission denial therefore ends in a reload, which puts the checkbox
         // back to the stored value.
         var error = true;
         try
         {
            var deviceObject = _deviceEditorFrame.GetDeviceObject(true);
            var connector = ParameterHelper.GetMasterToolConnector(deviceObject);

            var parameter = ParameterHelper.GetConnectorParameter(0x8500000F, connector);
            if (parameter != null)
            {
               // check if project has VarDecls before setting the parameter
               if (cbGenerateFbInit.Checked)
               {
                  // With no primary project, the parameter is still written without adding or
                  // removing anything.
                  var project = AP.Deps.Engine.Projects.PrimaryProject;
                  if (project != null)
                  {
                     var fbInitImplementation = AP.Deps.ObjectMgr.GetAllObjects(project.Handle, "FB_Execute_All_VFinit");
                     var gvlInitImplementation = AP.Deps.ObjectMgr.GetAllObjects(project.Handle, "GvlVFInit");

                     // Import runs only when neither object exists. An empty result or an empty
                     // first Guid counts as absent. If just one of the two exists, nothing is
                     // imported.
                     if ((fbInitImplementation.Length == 0 || fbInitImplementation[0] == Guid.Empty)
                        && (gvlInitImplementation.Length == 0 || gvlInitImplementation[0] == Guid.Empty))
                     {
                        CodeBase.CommonCode.ImportAndPrepareVFInitFB(project);
                     }

                  }
               }
               else
               {
                  var project = AP.Deps.Engine.Projects.PrimaryProject;
                  if (project != null)
                  {
                     // Only the first match of each name is removed. Each object is removed
                     // independently, so one can go while the other is absent.
                     var fbInitImplementation = AP.Deps.ObjectMgr.GetAllObjects(project.Handle, "FB_Execute_All_VFinit");
                     if (fbInitImplementation.Length != 0 && fbInitImplementation[0] != Guid.Empty)
                     {
                        AP.Deps.ObjectMgr.RemoveObject(project.Handle, fbInitImplementation[0]);
                     }

                     var gvlInitImplementation = AP.Deps.ObjectMgr.GetAllObjects(project.Handle, "GvlVFInit");
                     if (gvlInitImplementation.Length != 0 && gvlInitImplementation[0] != Guid.Empty)
                     {
                        AP.Deps.ObjectMgr.RemoveObject(project.Handle, gvlInitImplementation[0]);
                     }
                  }
               }

               // Project objects are changed before the parameter is written. If this write is not
               // reached, objects already imported or removed stay as they are.
               parameter.Value = cbGenerateFbInit.Checked.ToString(CultureInfo.InvariantCulture);
               error = false;
            }
         }
         catch (PELTELOR.ElreVia.UserManagement.PermissionNotGrantedException)
         {
         }
         if (error)
         {
            ReloadEnableRetainPersistentInFB();
         }
      }

      /// <summary>
      /// OnCheckChanged for Enable Retain Persistent in FB parameter.
      /// </summary>
      private void OnEnableRetainPersistentInFBChanged(object sender, EventArgs e)
      {
         SaveEnableRetainPersistentInFB();
      }

      #endregion Code added to Enable Retain Persistent in FB_Init
   }
}
