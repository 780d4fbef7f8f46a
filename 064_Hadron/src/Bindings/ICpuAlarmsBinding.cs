/*
 * Declares the contract for a CPU alarm binding: names of the input, setpoint and alarm variables,
 * each with read-only array dimensions, plus a comparison kind. Also declares the enum that picks
 * that comparison.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using CodeBase.CommonInterfaces.Types;
using CodeBaseUI.Grid;
using DeviceBinding;
using DeviceBinding.Mappings;
using System.Collections.Generic;

namespace Hadron.Bindings
{
    /// <summary>
    /// Values are pinned to 0 and 1, so reordering members keeps stored numbers stable. Display
    /// text comes from the localized Strings resource.
    /// </summary>
    public enum AlarmTypeEnum
    {
        [DescriptionLocalizedAttribute(typeof(Strings), nameof(Hadron.Strings.AlarmTypeEnum_GreaterThan))]
        GreaterThan = 0,
        [DescriptionLocalizedAttribute(typeof(Strings), nameof(Hadron.Strings.AlarmTypeEnum_LessThan))]
        LessThan = 1,
    }

    /// <summary>
    /// Only the variable names are settable; array dimensions are read-only.
    /// </summary>
    public interface ICpuAlarmsBinding : IDeviceBinding, IDeviceIndexed, IPropertyReload
    {
        string Input { get; set; }
        IReadOnlyList<IArrayDimension> InputArrayDimensions { get; }
        AlarmTypeEnum AlarmType { get; set; }
        string Setpoint { get; set; }
        string Alarm { get; set; }
        IReadOnlyList<IArrayDimension> AlarmArrayDimensions { get; }
        IReadOnlyList<IArrayDimension> SetpointArrayDimensions { get; }
    }

}
