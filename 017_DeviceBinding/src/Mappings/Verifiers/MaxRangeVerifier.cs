using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.Mappings;
using DeviceBinding.Verifiers;

namespace DeviceBinding.Mappings.Verifiers
{
    /// <summary>
    /// Verifier that checks if the mapped range ends within the allowed index limits.
    /// </summary>
    public sealed class MaxRangeVerifier : ILegacyPropertyVerifiable, ILegacyDeviceVerifier
    {
        #region <<< Properties >>>

        /// <summary>
        /// The full message to be shown to the user.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// The reduced message to be shown to the user.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Indicates how the message should be handled.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Indicates if the file will be saved if this message has an error and the verification must be done.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Index Mínimo.
        /// </summary>
        public int MinIndex { get; set; }

        /// <summary>
        /// Index Máximo.
        /// </summary>
        public int MaxIndex { get; set; }
        #endregion

        public void SetPropertyVerifierInfo(ILegacyPropertyVerifiableInfo info)
        {
            // Both limits must be invariant-culture integer text; int.Parse throws on a missing or
            // non-numeric value.
            MinIndex = int.Parse(info.PropertyDescription.MinValue, CultureInfo.InvariantCulture);
            MaxIndex = int.Parse(info.PropertyDescription.MaxValue, CultureInfo.InvariantCulture);
        }

        public bool Verifier(DeviceBinding.IDeviceBinding deviceBinding)
        {
            IMapRangeable mapRangeable = deviceBinding as IMapRangeable;
            MapRange range = mapRangeable.GetMapRange();

            // Only the last occupied index is checked against the limits, so a range that starts
            // below MinIndex but ends inside passes.
            int index = range.Index;
            int size = range.Size;

            // A zero or negative size means nothing is mapped, so the binding always passes.
            if (size > 0)
            {
                // Example: index 10 and size 4 occupy 10 to 13, so the upper edge is 13.
                int upperEdge = index + size - 1;
                if (upperEdge < MinIndex || upperEdge > MaxIndex)
                {
                    FullMessage = string.Format(CultureInfo.InvariantCulture, CodeBase.Strings.MaxRangeVerifier_FullMessage, MinIndex, MaxIndex);
                    ShortMessage = string.Format(CultureInfo.InvariantCulture, CodeBase.Strings.MaxRangeVerifier_ShortMessage, MinIndex, MaxIndex);
                    Severity = Severity.Error;
                    IsDeniedSave = false;
                    return false;
                }
            }

            return true;
        }
    }
}
