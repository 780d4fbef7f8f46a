/*
 * Copies the default of the data element held in a NumericUpDown's Tag into Value when it lies
 * within Minimum and Maximum. An unparsable default reads as 0, so 0 is applied when in range;
 * without a single data element in Tag nothing changes.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.CANopenCommon.Extensions
{
    static public class NumericUpDownExtension
    {
        /// <summary>
        /// Sets the default value.
        /// </summary>
        /// <param name="ctrl">The ctrl.</param>
        public static void SetDefaultValue(this NumericUpDown ctrl)
        {
            var dataElement = ctrl.GetAssociatedDataElement();
            if (dataElement != null)
            {
                var defaultValue = dataElement.ReadDefaultUIntValue();

                if (ctrl.Minimum <= defaultValue && ctrl.Maximum >= defaultValue)
                    ctrl.Value = defaultValue;
            }
        }
    }
}
