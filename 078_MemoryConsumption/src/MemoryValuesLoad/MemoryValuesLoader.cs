/*
 * Fills MemoryValuesCache from messages added to message storage. After all system instances are
 * available, it subscribes to message additions and to primary project switches. Each Information
 * message is tested against a per-area pattern, and a parsed number is written to that area's
 * cache slot. A project switch zeroes all four slots. lastAreaUpdated carries state from one
 * message to the next, so a code-area value arriving right after a symbolic-area value also zeroes
 * the retain and persistent slots.
 */
namespace MemoryConsumption.MemoryValuesLoad
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using MemoryConsumption.Enums;

    [TypeGuid("{6FECF866-57F5-41AC-86A6-C497F15A3E13}")]
    [SystemInterface("MemoryValuesLoader")]
    public sealed class MemoryValuesLoader : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Starts at the enum's default value and changes only when a parsed value is stored; a
        /// project switch does not reset it.
        /// </summary>
        private MemoryAreaType lastAreaUpdated;

        public void OnAllSystemInstancesAvailable()
        {
            // Subscribing here rather than in the constructor means events are handled only after
            // the host reports every system instance is available.
            AP.Deps.MessageStorage.MessageAdded += this.OnMessageAdded;
            AP.Deps.Engine.Projects.PrimaryProjectSwitched += this.OnPrimaryProjectSwitched;
        }

        private void OnMessageAdded(PELTELOR.ElreVia.Core.Messages.IMessageCategory category, PELTELOR.ElreVia.Core.Messages.IMessage message)
        {
            // Any severity other than Information is ignored, so warnings and errors never change
            // the cache.
            if (message.Severity != PELTELOR.ElreVia.Core.Messages.Severity.Information)
            {
                return;
            }

            // The order sets the loop order: within one message, symbolic is tested before code,
            // so lastAreaUpdated can already be symbolic when the code area is checked.
            var memoryAreasAndTheirDefinedValueActions = new[]
            {
                (areaType: MemoryAreaType.SymbolicMemoryArea, definedValueAction: new Action<float>(value => MemoryValuesCache.SymbolicMemoryAreaHighestAddress = value)),
                (areaType: MemoryAreaType.RetainMemoryArea, definedValueAction: new Action<float>(value => MemoryValuesCache.RetainMemoryAreaHighestAddress = value)),
                (areaType: MemoryAreaType.PersistentMemoryArea, definedValueAction: new Action<float>(value => MemoryValuesCache.PersistentMemoryAreaHighestAddress = value)),
                (areaType: MemoryAreaType.CodeMemoryArea, definedValueAction: new Action<float>(value => MemoryValuesCache.CodeMemoryAreaHighestAddress = value)),
            };

            foreach (var memoryAreaAndTheirDefinedValueAction in memoryAreasAndTheirDefinedValueActions)
            {
                var areaType = memoryAreaAndTheirDefinedValueAction.areaType;
                var definedValueAction = memoryAreaAndTheirDefinedValueAction.definedValueAction;
                // The area's integer enum value is the number placed in the search pattern.
                if (TryParseMessageIntoStringAddreess((int)areaType, out var highestUsedAddress, message))
                {
                    // Example: a message sets symbolic, so lastAreaUpdated becomes symbolic; the
                    // next code-area match zeroes retain and persistent before the code value is
                    // stored.
                    if ((int)this.lastAreaUpdated == (int)MemoryAreaType.SymbolicMemoryArea && areaType == MemoryAreaType.CodeMemoryArea)
                    {
                        // This part of the condition fixes the incorrect high memory usage in the memory layout page when making a build without any local variables
                        MemoryValuesCache.RetainMemoryAreaHighestAddress = 0;
                        MemoryValuesCache.PersistentMemoryAreaHighestAddress = 0;
                    }

                    // Only a successful parse writes the slot and moves lastAreaUpdated; the
                    // zeroing above has already happened by then.
                    if (float.TryParse(highestUsedAddress, out var parsedValue))
                    {
                        definedValueAction(parsedValue);
                        this.lastAreaUpdated = areaType;
                    }
                }
            }
        }

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            MemoryValuesCache.SymbolicMemoryAreaHighestAddress = 0;
            MemoryValuesCache.RetainMemoryAreaHighestAddress = 0;
            MemoryValuesCache.PersistentMemoryAreaHighestAddress = 0;
            MemoryValuesCache.CodeMemoryAreaHighestAddress = 0;
        }

        private static bool TryParseMessageIntoStringAddreess(int areaNumber, out string highestUsedAddress, PELTELOR.ElreVia.Core.Messages.IMessage message)
        {
            // For area number 2 the pattern is "area 2.*address: (\d+)", and text like "area 2 ...
            // address: 4096" yields "4096"; because .* is greedy, the last "address:" on the line
            // supplies the digits.
            var regex = string.Format(CultureInfo.InvariantCulture, "area {0}.*address: (\\d+)", areaNumber);
            var match = Regex.Match(message.Text, regex);
            if (match.Success)
            {
                highestUsedAddress = match.Groups[1].Value;
                return true;
            }

            // A failed match leaves an empty string and returns false, so the caller skips that
            // area.
            highestUsedAddress = string.Empty;
            return false;
        }
    }
}
