/*
 * Paints bool properties in a property grid as flat check boxes and turns editing into a toggle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    /// <summary>
    /// Shows a bool property of the property grid as a check box; editing the value toggles it.
    /// </summary>
    public class CheckBoxInPropertyGridEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // Only a boxed true draws a checked box; false, null or any other value draws an empty
            // box.
            ControlPaint.DrawCheckBox(e.Graphics, e.Bounds, true.Equals(e.Value) ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Read-only properties get no edit button. Otherwise Modal makes the grid call
            // EditValue, which flips the value without showing a dialog.
            return context?.PropertyDescriptor?.IsReadOnly == true ? UITypeEditorEditStyle.None : UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return value is bool ? !(bool)value : value;
        }
    }
}
