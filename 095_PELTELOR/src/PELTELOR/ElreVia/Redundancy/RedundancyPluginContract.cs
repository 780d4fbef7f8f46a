using System;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Adds vendor-specific tags to the redundancy settings that are written to and read from a PLC.
    /// The tags go into a complex tag whose ID carries VendorSpecificTagID in its upper 16 bits.
    /// </summary>
    public interface ICustomRedundancyConnectionSettingsTagProvider
    {
        ushort VendorSpecificTagID { get; }

        void WriteCustomRedundancyConnectionSettingsTags(IComplexNodeWriter complexNodeForAddingCustomTags, IRedundancySettings settings, bool bPlc1);

        /// <summary>
        /// Returns false when the tags tell that the settings cannot be used.
        /// </summary>
        bool ReadCustomRedundancyConnectionSettingsTags(IServiceTagReader reader, ref IRedundancySettings settings);
    }

    /// <summary>
    /// Identifies a settings tab, so that the redundancy object's allowed tabs can name it.
    /// </summary>
    public interface IRedundancySettingsTabAppearance
    {
        string PageIdentifier { get; }
    }

    /// <summary>
    /// A redundancy operation that failed.
    /// </summary>
    public class RedundancyException : Exception
    {
        public RedundancyException(string stMessage)
            : base(stMessage)
        {
        }
    }

    /// <summary>
    /// Reads the redundancy editor's options.
    /// </summary>
    internal static class OptionsHelper
    {
        private const string OPTION_KEY = "PELTELOR.ElreVia.Redundancy";

        private const string USE_CLASSIC_COM_PAGE = "UseClassicComPage";

        /// <summary>
        /// True when the user chose the classic communication page; false when the option is not set.
        /// </summary>
        internal static bool UseClassicComPage
        {
            get
            {
                IOptionKey key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.User);
                if (key == null || !key.HasSubKey(OPTION_KEY))
                    return false;
                key = key.OpenSubKey(OPTION_KEY);
                return key.HasValue(USE_CLASSIC_COM_PAGE, typeof(bool)) && (bool)key[USE_CLASSIC_COM_PAGE];
            }
        }
    }
}
