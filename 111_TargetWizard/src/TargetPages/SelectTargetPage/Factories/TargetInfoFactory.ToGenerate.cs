/*
 * Builds a multi-line, bullet-pointed summary of a device's hardware from OEM target settings.
 * Create walks every key of keyToNameConverter and hands each one to AppendValueForKey. The
 * Features key goes to AppendStringArrayValues, which writes one localized text per listed
 * feature. Every other key goes to AppendCountValue, which writes a count with its display name.
 * Keys with a count of zero or below, or with no features, add nothing, so a device with no values
 * yields an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommunityToolkit.Diagnostics;
using OEMSettings;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace TargetWizard.TargetPages.SelectTargetPage.Factories;

[TypeGuid("{6FCDF35E-F7A7-48C7-A062-B881BA6D6FF3}")]
public class TargetInfoFactory : ITargetInfoFactory
{
    private const char ItemIndicator = '•';

    /// <summary>
    /// Maps each settings key read for a device to the label shown after its count; the map's keys
    /// are also the full list of keys that Create queries.
    /// </summary>
    private readonly Dictionary<string, string> keyToNameConverter = new Dictionary<string, string>
    {
        { "Information/Interfaces/Ethernet", Strings.EthernetInterfaceText },
        { "Information/Interfaces/Serial", Strings.SerialInterfaceText },
        { "Information/Interfaces/CAN", Strings.CanInterfaceText },
        { "Information/Interfaces/MemoryCard", Strings.MemoryCardInterfaceText },
        { "Information/Interfaces/USB", Strings.UsbPortText },
        { "Information/Interfaces/SDI12", Strings.SDI12InterfaceText },
        { "Information/IoChannels/DigitalInput", Strings.DigitalInputText },
        { "Information/IoChannels/DigitalOutput-DOT", Strings.DigitalOutputText },
        { "Information/IoChannels/AnalogInputs-VI", Strings.AnalogInputViText },
        { "Information/IoChannels/AnalogInputs-I", Strings.AnalogInputIText },
        { "Information/IoChannels/AnalogIntputs-RTD", Strings.AnalogInputRtdTex },
        { "Information/IoChannels/AnalogOutputs-VI", Strings.AnalogOutputViText },
        { "Information/Features", "Features" }
    };

    private readonly IOEMSettingsManager oemSettingsManager;

    public TargetInfoFactory()
        : this(AP.Deps.OEMSettingsManager)
    {
    }

    public TargetInfoFactory(IOEMSettingsManager oemSettingsManager)
    {
        Guard.IsNotNull(oemSettingsManager, nameof(oemSettingsManager));
        this.oemSettingsManager = oemSettingsManager;
    }

    public string Create(IDeviceIdentification deviceIdentification)
    {
        Guard.IsNotNull(deviceIdentification, nameof(deviceIdentification));
        var builder = new StringBuilder();

        keyToNameConverter.Keys.ToList()
            .ForEach(k => AppendValueForKey(deviceIdentification, builder, k));

        // AppendLine leaves a newline after the last item, which TrimEnd removes; with no items
        // the result is empty.
        return builder.ToString().TrimEnd();
    }

    internal void AppendValueForKey(IDeviceIdentification deviceIdentification, StringBuilder stringBuilder, string fullKey)
    {
        var section = ExtractSection(fullKey);
        // ExtractSection keeps the text after the last slash, so "Information/Features" yields
        // "Features" and is read as a string array instead of a count.
        if (section.EndsWith("Features", StringComparison.OrdinalIgnoreCase))
        {
            AppendStringArrayValues(deviceIdentification, stringBuilder, fullKey);
            return;
        }

        AppendCountValue(deviceIdentification, stringBuilder, fullKey);
    }

    internal void AppendCountValue(IDeviceIdentification deviceIdentification, StringBuilder stringBuilder, string fullKey)
    {
        var count = oemSettingsManager.GetTargetValue<int>(deviceIdentification, fullKey);
        if (count <= 0)
        {
            return;
        }

        // Create only passes keys from the table, so this is reached only when the method is
        // called directly with another key; the raw key then serves as the label.
        if (!keyToNameConverter.TryGetValue(fullKey, out var nameValue))
        {
            nameValue = fullKey;
        }

        // For example, a CAN count of 2 gives "• 2x " followed by the CAN interface text.
        stringBuilder.AppendLine($"{ItemIndicator} {count}x {nameValue}");
    }

    internal void AppendStringArrayValues(
        IDeviceIdentification deviceIdentification, 
        StringBuilder stringBuilder,
        string fullKey)
    {
        // A null array from the settings manager means the device lists no features.
        var stringKeys = oemSettingsManager.GetTargetValue<string[]>(deviceIdentification, fullKey);
        if (stringKeys == null || stringKeys.Length == 0)
        {
            return;
        }

        foreach (var stringKey in stringKeys)
        {
            // Each array entry is a key into the OEM strings, so an entry "X" is read from
            // "OemSettings/Strings/X" as a localizable default.
            var semanticStringLocation = "OemSettings/Strings/" + stringKey;

            var stringValue = oemSettingsManager.GetLocalizableDefaultValue<string>(semanticStringLocation);

            stringBuilder.AppendLine($"{ItemIndicator} {stringValue}");
        }
    }

    internal string ExtractSection(string fullKey)
    {
        var lastSlashIndex = fullKey.LastIndexOf('/');
        return lastSlashIndex >= 0 ? fullKey.Substring(lastSlashIndex + 1) : fullKey;
    }
}
