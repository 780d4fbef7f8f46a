using System.Collections.Generic;

namespace License.OccurrenceRegistry
{
    /// <summary>
    /// The licensing history of one project.
    /// </summary>
    public interface IOccurrenceRegistry
    {
        IEnumerable<IOccurrence> Occurrences { get; }

        void AddOccurrence(OccurrenceActionEnum action, string profileName, string targetId, string targetVersion, System.Guid targetGuid);
    }
}
