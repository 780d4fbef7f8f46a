/*
 * Reports overlapping index ranges among the device bindings of one mapping type. Ranges are
 * grouped by their Group value, each group is sorted, and every neighbouring pair is checked,
 * yielding one error per overlapping pair.
 */
using System.Collections.Generic;
using System.Linq;
using CodeBase.Mappings;
using CommunityToolkit.Diagnostics;
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.Verifiers;
using NetExtensions;

namespace DeviceBinding.Mappings.Verifiers
{
    /// <summary>
    /// Verifier that makes sure that entries don't overlap.
    /// </summary>
    public sealed class OverlapIndexVerifier : IDeviceVerifier
    {
        /// <summary>
        /// Supplies the mapping type to inspect and the property name on which errors are placed.
        /// </summary>
        private readonly OverlapIndexVerifierAttribute attribute;

        /// <summary>
        /// Initializes a new instance of the <see cref="OverlapIndexVerifier"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="attribute"/> is <see langword="null"/>.</exception>
        /// <param name="attribute">The configuration attribute.</param>
        public OverlapIndexVerifier(OverlapIndexVerifierAttribute attribute)
        {
            Guard.IsNotNull(attribute, nameof(attribute));
            this.attribute = attribute;
        }

        /// <inheritdoc/>
        public IEnumerable<IDeviceMessage> Verify(DeviceVerifierContext context)
        {
            // Bindings that do not implement IMapRangeable are dropped by OfType and never
            // checked.
            IEnumerable<IMapRangeable> bindings = context.GetDeviceBindingsOfType(this.attribute.MappingType).OfType<IMapRangeable>();

            Dictionary<int, List<MapRange>> byGroup = new Dictionary<int, List<MapRange>>();
            foreach (IMapRangeable binding in bindings)
            {
                MapRange range = binding.GetMapRange();
                // Empty or negative sizes occupy no indices, so such ranges never take part in an
                // overlap.
                if (range.Size > 0)
                {
                    byGroup.GetValueOrNew(range.Group).Add(range);
                }
            }

            foreach (List<MapRange> mapRanges in byGroup.Values)
            {
                // Sorting uses MapRange's own ordering; after it, only neighbouring ranges are
                // compared.
                mapRanges.Sort();

                // maxIndex is Count minus 2 so that i + 1 stays in range; a group with one range
                // gives -1 and skips the loop.
                for (int i = 0, maxIndex = mapRanges.Count - 2; i <= maxIndex; i++)
                {
                    MapRange r1 = mapRanges[i];
                    MapRange r2 = mapRanges[i + 1];

                    // Bounds are inclusive: r1 at Index 4 with Size 3 covers 4 to 6, so an r2
                    // starting at 6 overlaps while one starting at 7 does not.
                    int r1H = r1.Index + r1.Size - 1;
                    int r2L = r2.Index;

                    if (r1H >= r2L)
                    {
                        // The error is placed on r1's owner at the configured property, and both
                        // ranges are passed to the message.
                        long position = context.DeviceAdapter.GetCombinedPosition((IDeviceBinding)r1.Owner, this.attribute.PropertyName);
                        IPositionalMessage error = context.Messager.CreateError(position, Strings.OverlapIndexVerifier_FullMessage, Strings.OverlapIndexVerifier_ShortMessage, r1.Range, r2.Range);
                        // As an iterator, the method does no work until enumerated and produces
                        // errors one at a time.
                        yield return error;
                    }
                }
            }
        }
    }
}
