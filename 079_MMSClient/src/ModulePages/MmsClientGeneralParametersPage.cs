/*
 * Builds a one-field device editor page: a label and text box for the DiagnosticVariable
 * parameter, which a FormParameterLoader ties to a device adapter for MmsClientDeviceBinding and
 * to the frame's editor. Reload and Save go straight to that loader; the standard-command,
 * selection and marking members do nothing or answer false. After Dispose, Control returns null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CodeBaseUI.DeviceEditor;
using CodeBaseUI.Loader;

using PELTELOR.ElreVia.DeviceEditor;

using MMS.Client.Bindings;

namespace MMS.Client.ModulePages
{
    /// <summary>
    /// General parameters page of the client device: its diagnostic variable, bound through
    /// MmsClientDeviceBinding. It offers no standard commands, selection or marking.
    /// </summary>
    public class MmsClientGeneralParametersPage : ICodeBaseEditorPage, IEditorPage
    {
        private UserControl control;
        private readonly FormParameterLoader loader;

        public MmsClientGeneralParametersPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // Fixed pixel positions without a layout panel; the label shows the parameter name
            // itself rather than a resource text.
            var label = new Label { Text = "DiagnosticVariable", AutoSize = true, Location = new Point(8, 11) };
            var textBox = new TextBox { Location = new Point(160, 8), Width = 240 };
            this.control = new UserControl();
            this.control.Controls.Add(label);
            this.control.Controls.Add(textBox);

            var device = AP.Deps.DeviceAdapterFactory.Create(typeof(MmsClientDeviceBinding));
            this.loader = new FormParameterLoader(device, deviceEditorFrame.Editor);
            // Pairs the DiagnosticVariable parameter with the text box and label; Reload and Save
            // below act through this loader.
            this.loader.LoadControl("DiagnosticVariable", textBox, label);
        }

        public Control Control => this.control;

        public string PageName => Strings.MmsClient_GeneralParameters_PageName;

        public Icon Icon => null;

        public string PageIdentifier => "MmsClientGeneralParameters";

        public bool CanExecuteStandardCommand(Guid commandGuid) => false;

        public bool CanSelect(long position, int length) => false;

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // Always reports position -1 with zero offset and length.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void Reload()
        {
            this.loader.Reload();
        }

        public void Save()
        {
            this.loader.Save(false, false);
        }

        public void Select(long nPosition, int nLength)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

        public void Dispose()
        {
            // The null check lets Dispose run more than once without error.
            this.control?.Dispose();
            this.control = null;
        }
    }
}
