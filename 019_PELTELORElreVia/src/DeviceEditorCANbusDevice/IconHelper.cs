/*
 * Builds small editor images once, when the class is first used, from icon resources sized to the
 * system small-icon size. Most icons stay private and only their bitmap copies are public; the
 * warning and safety icons are public as icons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    public static class IconHelper
    {
        /// <summary>
        /// Static initializers run in textual order, so each icon field must stay above the image
        /// field that calls ToBitmap on it.
        /// </summary>
        private static readonly Icon s_OKIconSmall = new Icon(Icons.CheckOK, SystemInformation.SmallIconSize);
        /// <summary>
        /// Typed Bitmap, while the other images are exposed as Image.
        /// </summary>
        public static readonly Bitmap s_imgOKBmpSmall = s_OKIconSmall.ToBitmap();

        private static readonly Icon s_ErrorIconSmall = new Icon(Icons.CheckError, SystemInformation.SmallIconSize);
        public static readonly Image s_imgErrorBmpSmall = s_ErrorIconSmall.ToBitmap();

        /// <summary>
        /// Public as both icon and image, so callers can use either form.
        /// </summary>
        public static readonly Icon s_WarningIconSmall = new Icon(Icons.CheckWarning, SystemInformation.SmallIconSize);
        public static readonly Image s_imgWarningBmpSmall = s_WarningIconSmall.ToBitmap();

        private static readonly Icon s_FolderIcon = new Icon(Icons.Folder, SystemInformation.SmallIconSize);
        public static readonly Image s_imgFolder = s_FolderIcon.ToBitmap();

        private static readonly Icon s_ProtectedFolderIcon = new Icon(Icons.FolderProtected, SystemInformation.SmallIconSize);
        public static readonly Image s_imgProtectedFolder = s_ProtectedFolderIcon.ToBitmap();

        private static readonly Icon s_ObjectIcon = new Icon(Icons.Object, SystemInformation.SmallIconSize);
        public static readonly Image s_imgObject = s_ObjectIcon.ToBitmap();

        private static readonly Icon s_ProtectedObjectIcon = new Icon(Icons.FileProtected, SystemInformation.SmallIconSize);
        public static readonly Image s_imgProtectedObject = s_ProtectedObjectIcon.ToBitmap();

        private static readonly Icon s_MapToExistingIcon = new Icon(Icons.MapToExistingVariable, SystemInformation.SmallIconSize);
        public static readonly Image s_imgMapToExisting = s_MapToExistingIcon.ToBitmap();

        /// <summary>
        /// The safety resource is converted through a handle from GetHicon and then resized; no
        /// bitmap copy of it is kept.
        /// </summary>
        public static readonly Icon sSafetyIconSmall = new Icon(Icon.FromHandle(Icons.safety.GetHicon()), SystemInformation.SmallIconSize);

        private static readonly Icon s_InputChannelIcon = new Icon(Icons.InputChannelSmall, SystemInformation.SmallIconSize);
        public static readonly Image s_imgInputChannel = s_InputChannelIcon.ToBitmap();

        private static readonly Icon s_OutputChannelIcon = new Icon(Icons.OutputChannelSmall, SystemInformation.SmallIconSize);
        public static readonly Image s_imgOutputChannel = s_OutputChannelIcon.ToBitmap();

        /// <summary>
        /// Safety channel images sit beside the plain input and output channel images, in the same
        /// small size.
        /// </summary>
        private static readonly Icon s_SafeInputChannelIcon = new Icon(Icons.SafetyInputChannelSmall, SystemInformation.SmallIconSize);
        public static readonly Image s_imgSafeInputChannel = s_SafeInputChannelIcon.ToBitmap();

        private static readonly Icon s_SafeOutputChannelIcon = new Icon(Icons.SafetyOutputChannelSmall, SystemInformation.SmallIconSize);
        public static readonly Image s_imgSafeOutputChannel = s_SafeOutputChannelIcon.ToBitmap();
    }
}
