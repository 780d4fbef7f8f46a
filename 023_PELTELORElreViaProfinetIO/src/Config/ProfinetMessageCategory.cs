using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// The message category of the PROFINET configuration check.
    /// </summary>
    [TypeGuid("{5A3E032A-411B-4CFB-9784-1FA05DA8B0C5}")]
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
    [TypeGuid("{06E16DC8-93B7-4E50-9AE0-DF1C02C1ACB9}")]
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
