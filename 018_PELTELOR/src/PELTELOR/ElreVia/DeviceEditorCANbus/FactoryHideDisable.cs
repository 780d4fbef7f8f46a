/*
 * Decides, for CANopen modules, whether the option to disable a device is hidden, and loads shared
 * small status icons. HideCANModuleDeviceDisable reports a match only for CANopen modules, and
 * then answers true unless the device object is already marked disabled. IconHelper builds its
 * icons once from resources at the system small-icon size, plus a bitmap copy of most of them.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	[TypeGuid("{389D3330-57B1-4010-A9B1-735D1D941FE7}")]
    internal class HideCANModuleDeviceDisable : IHideDeviceDisableFactory
	{
		#region IHideDeviceDisableFactory Members

        /// <summary>
        /// Returns 1 for a non-null CANopen module and 0 for anything else, including null.
        /// </summary>
        public int GetMatch(IMetaObject mo)
		{
            if (mo != null && CANHelper.IsCANopenModule(mo))
                return 1;
            return 0;
		}

        /// <summary>
        /// Starts from true and turns false only when the object resolves to an IDeviceObject3
        /// whose Disable flag is set; a null object, or one that isn't an IDeviceObject3, gives
        /// true.
        /// </summary>
        public bool HideDisableDevice(IMetaObject mo)
        {
            bool res = true;
            if (mo != null)
            {
                IDeviceObject3 deviceObject = DeviceObjectHelper.GetDeviceObject(mo) as IDeviceObject3;
                //Sondercheck: Wenn im NodeList das Geräte Disabled ist, zählt das nach.
                if (deviceObject != null && deviceObject.Disable)
                    res = false;
            }

            return res;
        }

		#endregion
	}

    public static class IconHelper
    {
        public static readonly System.Drawing.Icon sErrorIconSmall = new System.Drawing.Icon(Strings.CheckError, System.Windows.Forms.SystemInformation.SmallIconSize);
        /// <summary>
        /// Each bitmap is made from the icon declared just before it, so the icon field must stay
        /// above its bitmap, because static fields are initialised in textual order.
        /// </summary>
        public static readonly System.Drawing.Bitmap sErrorBmpSmall = sErrorIconSmall.ToBitmap();

        public static readonly System.Drawing.Icon sWarningIconSmall = new System.Drawing.Icon(Strings.CheckWarning, System.Windows.Forms.SystemInformation.SmallIconSize);
        public static readonly System.Drawing.Bitmap sWarningBmpSmall = sWarningIconSmall.ToBitmap();

        public static readonly System.Drawing.Icon sOKIconSmall = new System.Drawing.Icon(Strings.CheckOK, System.Windows.Forms.SystemInformation.SmallIconSize);
        public static readonly System.Drawing.Bitmap sOKBmpSmall = sOKIconSmall.ToBitmap();

        public static readonly System.Drawing.Icon sEnabledIconSmall = new System.Drawing.Icon(Strings.Enabled, System.Windows.Forms.SystemInformation.SmallIconSize);
        public static readonly System.Drawing.Bitmap sEnabledBmpSmall = sEnabledIconSmall.ToBitmap();

        /// <summary>
        /// The safety icon has no bitmap counterpart; the SRDO page returns it directly as its page
        /// icon.
        /// </summary>
        public static readonly System.Drawing.Icon sSafetyIconSmall = new System.Drawing.Icon(Strings.safety, System.Windows.Forms.SystemInformation.SmallIconSize);
    }
}
