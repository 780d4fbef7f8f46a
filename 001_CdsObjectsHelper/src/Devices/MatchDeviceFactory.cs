/*
 * Builds MatchDeviceCriteria predicates over device identifications. One matches a type and id,
 * one adds a version check, one is true when any of several criteria is, and a shared one is
 * always true. Arguments are checked when a predicate is built, not when it runs, and the returned
 * local functions capture them. Type and id go to CodeObject.Devicer.IsDevice, and the version
 * goes to NetExtensions.SemVer.Satisfies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using CodeObject;

namespace CdsObjectsHelper.Devices
{
    /// <inheritdoc />
    [TypeGuid("{F4304589-ACD9-48BA-A3BB-1C88CF528C3A}")]
    public class MatchDeviceFactory : IMatchDeviceFactory
    {
        /// <summary>
        /// One static delegate serves every instance, so DefaultMatchAnyDevice always returns the
        /// same reference.
        /// </summary>
        private static readonly MatchDeviceCriteria MatchAnyDevice = d => true;
        
        public MatchDeviceCriteria DefaultMatchAnyDevice => MatchAnyDevice;

        public MatchDeviceCriteria Create(int expectedType, string expectedId, string expectedVersion)
        {
            // Only negative types throw; 0 and above pass.
            if (expectedType < 0)
            {
                throw new ArgumentException($@"Argument must be greater than zero.", nameof(expectedType));
            }

            if (expectedId == null)
            {
                throw new ArgumentNullException(nameof(expectedId));
            }

            if (expectedVersion == null)
            {
                throw new ArgumentNullException(nameof(expectedVersion));
            }

            // The local function captures the validated values, and returning it converts it to a
            // MatchDeviceCriteria delegate.
            bool Criteria(IDeviceIdentification deviceIdentification) => MatchExpectedDevice(
                deviceIdentification,
                expectedType,
                expectedId,
                expectedVersion);

            return Criteria;
        }

        public MatchDeviceCriteria Create(int expectedType, string expectedId)
        {
            if (expectedType < 0)
            {
                throw new ArgumentException($@"Argument must be greater than zero.", nameof(expectedType));
            }

            if (expectedId == null)
            {
                throw new ArgumentNullException(nameof(expectedId));
            }

            bool Criteria(IDeviceIdentification deviceIdentification) => MatchExpectedDevice(
                deviceIdentification,
                expectedType,
                expectedId);

            return Criteria;
        }

        public MatchDeviceCriteria CreateAny(IEnumerable<MatchDeviceCriteria> matchesCriteria)
        {
            if (matchesCriteria == null)
            {
                throw new ArgumentNullException(nameof(matchesCriteria));
            }

            // The criteria are copied once here, so a lazy sequence is enumerated a single time
            // and later changes to the source do not alter the predicate. An empty input yields a
            // predicate that is false for every device.
            var matchesCriteriaArray = matchesCriteria.ToArray();

            bool Criteria(IDeviceIdentification deviceIdentification)
            {
                // Any stops at the first criterion that matches.
                return matchesCriteriaArray.Any(p => p(deviceIdentification));
            }

            return Criteria;
        }

        private static bool MatchExpectedDevice(
            IDeviceIdentification deviceIdentification,
            int expectedDeviceType,
            string expectedDeviceId,
            string expectedDeviceVersion)
        {
            // The version is compared only after type and id match, so other devices never reach
            // Satisfies.
            if (!MatchExpectedDevice(deviceIdentification, expectedDeviceType, expectedDeviceId))
            {
                return false;
            }

            return NetExtensions.SemVer.Satisfies(deviceIdentification.Version, expectedDeviceVersion);
        }

        private static bool MatchExpectedDevice(
            IDeviceIdentification deviceIdentification,
            int expectedDeviceType,
            string expectedDeviceId)
        {
            return CodeObject.Devicer.IsDevice(deviceIdentification, expectedDeviceType, expectedDeviceId);
        }
    }
}
