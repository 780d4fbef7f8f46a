using System;

namespace License.OccurrenceRegistry
{
    /// <summary>
    /// One entry of the project's licensing history.
    /// </summary>
    public interface IOccurrence
    {
        DateTime DateTime { get; }

        OccurrenceActionEnum Action { get; }

        string ProfileName { get; }

        string TargetId { get; }

        string TargetVersion { get; }

        Guid TargetGuid { get; }

        string SoftwareVersion { get; }
    }
}
