/*
 * Holds one recorded action on a project: when and what happened, under which profile, the
 * target's id, version and Guid, and the software version.
 */
using System;

namespace License.OccurrenceRegistry
{
    public class Occurrence : IOccurrence
    {
        public DateTime DateTime { get; set; }

        public OccurrenceActionEnum Action { get; set; }

        public string ProfileName { get; set; }

        public string TargetId { get; set; }

        public string TargetVersion { get; set; }

        public Guid TargetGuid { get; set; }

        public string SoftwareVersion { get; set; }
    }
}
