using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.CANopenCommon.Extensions
{
    public static class ControlExtension
    {
        /// <summary>
        /// Updates the Enabled flag regarding to the assigned tag.
        /// </summary>
        /// <value>None. Only acts if the tag is an IDataElement or a collection of them.</value>
        public static void UpdateEnableFlag(this Control ctrl)
        {
            // A control without a tag keeps its Enabled state untouched.
            if (ctrl.Tag == null)
                return;

            // control can hold a single data element
            bool value = true;
            // A tag of any other type leaves value at true, so the control is not disabled by this
            // call.
            if (ctrl.Tag is IDataElement)
                value = (ctrl.Tag as IDataElement).IsWritable();

            else if (ctrl.Tag is IEnumerable<IDataElement>)
                value = (ctrl.Tag as IEnumerable<IDataElement>).All(item => item.IsWritable());

            // only modify if the parent is enabled
            if (ctrl.Parent == null || (ctrl.Parent != null && ctrl.Parent.Enabled))
                ctrl.Enabled &= value; 
        }

        public static IDataElement GetAssociatedDataElement(this System.Windows.Forms.Control ctrl)
        {
            // Returns null for a list tag as well, so list-bound controls count as writable in
            // IsWritable below.
            if (ctrl.Tag != null && ctrl.Tag is IDataElement)
                return ctrl.Tag as IDataElement;

            // return null by default
            return null;
        }

        /// <summary>
        /// Determines whether the ctrl is writable.
        /// </summary>
        /// <param name="ctrl">The ctrl.</param>
        public static bool IsWritable(this Control ctrl)
        {
            // Controls bound to a list of elements, or not bound at all, count as writable.
            var dataElement = ctrl.GetAssociatedDataElement();
            if (dataElement != null)
                return dataElement.IsWritable();

            // return true by default
            return true;
        }
    }
}
