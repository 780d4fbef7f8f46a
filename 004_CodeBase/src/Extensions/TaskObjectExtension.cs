namespace CodeBase.Extensions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.TaskConfig;

    /// <summary>
    /// Defines the <see cref="TaskObjectExtension"/> class
    /// used to customize <see cref="ITaskObject"/> object.
    /// </summary>
    public static class TaskObjectExtension
    {
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1303:ConstFieldNamesMustBeginWithUpperCaseLetter", Justification = "TODO: Fix and remove this when possible.")]
        private const long ms2µs = 1000;

        /// <summary>
        /// Get Task's cycle time from <see cref="ITaskObject"/>.
        /// </summary>
        /// <param name="taskObject">
        /// Instance of <see cref="ITaskObject"/>.
        /// </param>
        /// <returns>
        /// The cycle time in µs.
        /// </returns>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "TODO: Fix and remove this when possible.")]
        public static long? GetTaskCycleTime(this ITaskObject taskObject)
        {
            if (taskObject is null)
            {
                throw new ArgumentNullException(nameof(taskObject));
            }

            // Interval and IntervalUnit are checked even for tasks that are not cyclic, so a
            // missing value throws before the KindOf check.
            if (taskObject.Interval is null)
            {
                throw new ArgumentNullException(nameof(taskObject), "taskObject.Interval cannot be null!");
            }

            if (taskObject.IntervalUnit is null)
            {
                throw new ArgumentNullException(nameof(taskObject), "taskObject.IntervalUnit cannot be null!");
            }

            if (taskObject.KindOf != KindOfTask.Cyclic)
            {
                // If the Task is not cyclic, there is no cycle time.
                return null;
            }

            // A "t#" prefix marks an IEC duration literal, which goes through the IEC converter
            // instead of the unit multiplier.
            if (taskObject.Interval.ToLowerInvariant().Trim().StartsWith("t#", StringComparison.OrdinalIgnoreCase))
            {
                // Cast in μs
                return AP.Deps.LanguageModelMgr.GetConverterFromIEC().GetDuration(taskObject.Interval) * ms2µs;
            }
            else
            {
                // A plain number is parsed in the invariant culture; anything that is not an
                // integer makes int.Parse throw.
                int cycleTime = int.Parse(taskObject.Interval, CultureInfo.InvariantCulture);
                long unitIntervalMultiplier = GetUnitMultiplier(taskObject.IntervalUnit);

                // The int is widened to long before multiplying, so 5 with unit "ms" gives 5 *
                // 1000 = 5000 µs without overflow.
                return cycleTime * unitIntervalMultiplier;
            }
        }

        /// <summary>
        /// Check if the Task contains a given POU.
        /// </summary>
        /// <param name="task">
        /// Instance of <see cref="ITaskObject" />.
        /// </param>
        /// <param name="pouName">
        /// Name of the POU.
        /// </param>
        /// <returns>
        /// true if the Task contains the POU; otherwise, false.
        /// </returns>
        public static bool ContainsPou(this ITaskObject task, string pouName)
        {
            foreach (IPouObject currentPou in task.POUs)
            {
                // POU names are compared case-insensitively, so "Main" matches "MAIN".
                if (currentPou.Name.Equals(pouName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns multiplier to get μs from another interval unit.
        /// </summary>
        /// <param name="intervalUnit">
        /// Unit of the measurement (ms, µs).
        /// </param>
        /// <exception cref="ArgumentException">
        /// Unexpected value.
        /// </exception>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "TODO: Fix and remove this when possible.")]
        private static long GetUnitMultiplier(string intervalUnit)
        {
            // The unit is lower-cased and trimmed, so " MS" is accepted as "ms"; any other unit
            // throws.
            switch (intervalUnit.ToLowerInvariant().Trim())
            {
                case "ms":
                    return ms2µs;

                case "µs":
                    return 1;

                default:
                    throw new ArgumentException("Unexpected value '" + intervalUnit + "' for interval unit.", nameof(intervalUnit));
            }
        }
    }
}
