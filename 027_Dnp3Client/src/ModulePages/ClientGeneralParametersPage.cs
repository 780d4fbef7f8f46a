/*
 * Shows an editor page with a single numeric field for the device's AddressMaster parameter. The
 * control builds a device adapter, registers Dnp3ClientBinding on it and hands the adapter and the
 * editor to a FormParameterLoader, which links the parameter to sourceAddressNud and its label.
 * Reload, Save and position selection all pass through to that loader. The page class owns the
 * control, forwards editor calls to it and disposes it. It offers no standard commands, marking or
 * selection reporting.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.Core.Views;
using DeviceBinding;
using Dnp3.Client.Bindings;

namespace Dnp3.Client.ModulePages
{
  public partial class DnpClientGeneralParametersControl : UserControl, IHasAssociatedOnlineHelpTopic
  {
    /// <summary>
    /// Created in the constructor and used by Reload, Save, CanSelectPosition and SelectPosition,
    /// so those members rely on the constructor having completed.
    /// </summary>
    private CodeBaseUI.Loader.FormParameterLoader _loader;

    #region INITIALIZATION

    public DnpClientGeneralParametersControl(IDeviceEditorFrame deviceEditorFrame)
    {
      InitializeComponent();

      // Each control gets its own adapter. Dnp3ClientBinding is registered before the adapter is
      // passed to the loader, so the loader is constructed on an adapter that already carries that
      // binding type.
      IDeviceAdapter adapter = AP.Deps.DeviceAdapterFactory.Create();
      adapter.AddDeviceBindType(typeof(Dnp3ClientBinding));
      _loader = new CodeBaseUI.Loader.FormParameterLoader(adapter, deviceEditorFrame.Editor);
      // This is the only LoadControl call, so AddressMaster is the one parameter this loader is
      // given, tied to sourceAddressNud with sourceAddressLabel passed alongside.
      _loader.LoadControl("AddressMaster", sourceAddressNud, sourceAddressLabel);
    }

    #endregion

    #region FUNCTIONALITY

    #region Online Help
    public string GetOnlineHelpKeyword()
    {
      // Returns null, so the URL below is the only help reference this control supplies.
      return null;
    }

    [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
    public string GetOnlineHelpUrl()
    {
      // Joins the compiled help file name and topic path in the form
      // "file::/General_Parameters.htm". The invariant culture keeps the string identical under
      // any UI culture.
      return string.Format(CultureInfo.InvariantCulture, "{0}::/General_Parameters.htm", "Veltebex.Hadron.Dnp3.Client.chm");
    }
    #endregion

    public void Reload()
    {
      _loader.Reload();
    }

    public void Save()
    {
      _loader.Save(false, false);
    }

    #region Text Editor Integration
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
    public bool CanSelectPosition(long position, int length)
    {
      // Only the position reaches the loader; the length argument is ignored.
      bool canSelect = _loader.CanSelect(position);

      return canSelect;
    }

    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
    public void SelectPosition(long position, int length)
    {
      _loader.Select(position);
    }
    #endregion
    #endregion
  }

  /// <summary>Represents the general device page of a Dnp3 Client device.This page shows all parameters on a single page.</summary>
  [TypeGuid("{0b3814fe-52af-412a-961b-41bfe4f465d9}")]
  public class DnpClientGeneralParametersPage : CodeBaseUI.DeviceEditor.ICodeBaseEditorPage
  {
    private DnpClientGeneralParametersControl _control;

    #region INITIALIZATION

    /// <summary>
    /// Initializes a new instance of the <see cref="DnpClientGeneralParametersPage"/> class.
    /// </summary>
    /// <param name="deviceEditorFrame"></param>
    public DnpClientGeneralParametersPage(IDeviceEditorFrame deviceEditorFrame)
    {
      _control = new DnpClientGeneralParametersControl(deviceEditorFrame);
    }
    #endregion

    #region OPERATIONS

    #region IEditorPageAppearance

    public Control Control
    {
      get { return _control; }
    }

    public Icon Icon
    {
      get { return null; }
    }

    public string PageName
    {
      get { return Strings.ClientGeneralParameters_PageName; }
    }

    public string PageIdentifier
    {
      get { return "DnpClientGeneralParameters"; }
    }
    #endregion
    #region IEditorPage

    public void Reload()
    {
      _control.Reload();
    }

    public void Save()
    {
      _control.Save();
    }

    public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      // The page offers no standard command, and ExecuteStandardCommand below does nothing.
      return false;
    }

    public void ExecuteStandardCommand(Guid commandGuid)
    {
    }

    public void Mark(long nPosition, int nLength, object tag)
    {
    }

    public void Select(long nPosition, int nLength)
    {
      // Forwards to the control, which drops the length and lets the loader select by position
      // alone.
      _control.SelectPosition(nPosition, nLength);
    }

    public void UnmarkAll(object tag)
    {
    }

    public void GetSelection(out long lPosition, out short sOffset, out int nLength)
    {
      // No selection is reported back: position -1 with zero offset and length, whatever the
      // control currently shows.
      lPosition = -1;
      sOffset = 0;
      nLength = 0;
    }
    #endregion

    #region ITextEditorIntegration

    public bool CanSelect(long position, int length)
    {
      bool result = _control.CanSelectPosition(position, length);

      return result;
    }

    #endregion

    #region IDispose

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The null check and reset make a second Dispose call harmless. After disposal, Control
        // returns null and the forwarding members would throw NullReferenceException.
        if (_control != null)
        {
          _control.Dispose();
          _control = null;
        }
      }
    }
    #endregion

    #endregion
  }
}
