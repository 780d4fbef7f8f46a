/*
 * Reads the verifier messages from this assembly's Strings resources. Each property's key is its
 * own name via nameof, so renaming a property changes which entry it reads.
 */
using System.Globalization;
using System.Resources;

namespace Iec104.Common
{
    /// <summary>
    /// Strongly typed access to the messages in Strings.resx.
    /// </summary>
    internal static class Strings
    {
        private static ResourceManager _resourceManager;

        /// <summary>
        /// Built on first access and cached for the rest of the process.
        /// </summary>
        internal static ResourceManager ResourceManager
            => _resourceManager ??= new ResourceManager("Iec104.Common.Strings", typeof(Strings).Assembly);

        /// <summary>
        /// Culture for the lookups; null follows the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Looked up again on every access, so a change to Culture applies to the next read. An
        /// absent key yields null.
        /// </summary>
        internal static string Iec104TypeVerifier_FullMessage => ResourceManager.GetString(nameof(Iec104TypeVerifier_FullMessage), Culture);

        internal static string Iec104TypeVerifier_ShortMessage => ResourceManager.GetString(nameof(Iec104TypeVerifier_ShortMessage), Culture);

        internal static string DbpVerifier_FullMessage => ResourceManager.GetString(nameof(DbpVerifier_FullMessage), Culture);

        internal static string DbpVerifier_ShortMessage => ResourceManager.GetString(nameof(DbpVerifier_ShortMessage), Culture);

        internal static string DataLinkTimeOutsVerifier_MustBeGreaterFullMessage => ResourceManager.GetString(nameof(DataLinkTimeOutsVerifier_MustBeGreaterFullMessage), Culture);
    }
}
