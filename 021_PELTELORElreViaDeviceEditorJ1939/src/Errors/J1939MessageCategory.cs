/*
 * Supplies one shared message category that labels messages with the text "J1939" and has no icon.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors
{
    [TypeGuid("{BF8C58A5-4C55-42DF-AEB8-C7B754E688C8}")]
    public class J1939MessageCategory : IMessageCategory
    {
        private static J1939MessageCategory s_instance;
        public static J1939MessageCategory Instance
        {
            get
            {
                // The instance is created on the first read of Instance, and every later read
                // returns that same object.
                if (s_instance == null)
                {
                    s_instance = new J1939MessageCategory();
                }
                return s_instance;
            }
        }
        #region IMessageCategory Members

        public string Text
        {
            get { return "J1939"; }
        }

        public System.Drawing.Icon Icon
        {
            // No icon is provided, so any code that shows this category receives null here.
            get { return null; }
        }

        #endregion
    }
}
