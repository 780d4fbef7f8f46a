/*
 * Lists the three qualifiers the request bindings accept, each tied to a localized description key
 * and a fixed numeric value that Dnp3QualifierDD builds on.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using CodeBaseUI.Grid;
using System;

namespace Dnp3.Client.Bindings
{
    public enum Dnp3Qualifier
    {
        [DescriptionLocalized(typeof(Strings), "Dnp3Qualifier_Range")]
        Range = 0,
        /// <summary>
        /// Values are not contiguous (0, 6, 7), which leaves room for the derived values 1 and 8 in
        /// Dnp3QualifierDD.
        /// </summary>
        [DescriptionLocalized(typeof(Strings), "Dnp3Qualifier_All")]
        All = 6,
        [DescriptionLocalized(typeof(Strings), "Dnp3Qualifier_Count")]
        Count = 7
    }
}
