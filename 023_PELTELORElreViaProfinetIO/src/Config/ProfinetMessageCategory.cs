using System.Drawing;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// The message category of the PROFINET configuration check.
    /// </summary>
    internal class ProfinetMessageCategory : IMessageCategory
    {
        internal static readonly ProfinetMessageCategory Instance = new ProfinetMessageCategory();

        public Icon Icon
        {
            get { return SystemIcons.Information; }
        }

        public string Text
        {
            get { return "PROFINET"; }
        }
    }

    /// <summary>
    /// The message category of the check of controllers that work as PROFINET devices.
    /// </summary>
    internal class ProfinetDeviceMessageCategory : IMessageCategory
    {
        internal static readonly ProfinetDeviceMessageCategory Instance = new ProfinetDeviceMessageCategory();

        public Icon Icon
        {
            get { return SystemIcons.Information; }
        }

        public string Text
        {
            get { return "PROFINET Device"; }
        }
    }
}
