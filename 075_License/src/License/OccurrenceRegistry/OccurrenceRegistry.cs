/*
 * Keeps a project's occurrences in memory and moves them to and from streams. New entries are
 * appended with the local time. A legacy binary entry adds one import record. The XML form
 * replaces the whole list on load and is written back whole on save. The list is the only state,
 * so the last load call decides what remains.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace License.OccurrenceRegistry
{
    public class OccurrenceRegistry : IOccurrenceRegistry
    {
        /// <summary>
        /// LoadRegistries replaces this list entirely, so entries added or loaded before that call
        /// are dropped.
        /// </summary>
        private List<Occurrence> occurrences = new List<Occurrence>();

        public IEnumerable<IOccurrence> Occurrences => this.occurrences;

        public void AddOccurrence(OccurrenceActionEnum action, string profileName, string targetId, string targetVersion, System.Guid targetGuid)
        {
            CommunityToolkit.Diagnostics.Guard.IsNotNull(action, nameof(action));
            CommunityToolkit.Diagnostics.Guard.IsNotNull(profileName, nameof(profileName));
            CommunityToolkit.Diagnostics.Guard.IsNotNull(targetId, nameof(targetId));
            CommunityToolkit.Diagnostics.Guard.IsNotNull(targetVersion, nameof(targetVersion));
            CommunityToolkit.Diagnostics.Guard.IsNotNull(targetGuid, nameof(targetGuid));

            var occurrence = new Occurrence
            {
                DateTime = System.DateTime.Now,
                Action = action,
                ProfileName = profileName,
                TargetId = targetId,
                TargetVersion = targetVersion,
                TargetGuid = targetGuid
            };
            this.occurrences.Add(occurrence);
        }

        public void LoadLegacyRegistries(Stream stream)
        {
            // Skips the first 8 bytes, because the two strings start at that offset. Seeking also
            // makes the read independent of where the stream's writer left its position.
            stream.Seek(8, SeekOrigin.Begin);
            var encoding = new UTF8Encoding();

            // Reads one length-prefixed UTF-8 string. A single byte gives the length (0 to 255),
            // then that many bytes are decoded, so a length byte of 0 yields an empty string.
            string GetNextEntrieString()
            {
                int limitLength = stream.ReadByte();
                var entries = new byte[limitLength];
                stream.Read(entries, 0, limitLength);

                return encoding.GetString(entries);
            }

            string locked_Customer = GetNextEntrieString();
            string locked_SoftwareVersion = GetNextEntrieString();

            var occurrence = new Occurrence
            {
                DateTime = default,
                Action = OccurrenceActionEnum.Import,
                ProfileName = $"{locked_Customer} ({locked_SoftwareVersion})",
                TargetId = string.Empty,
                TargetVersion = string.Empty,
                TargetGuid = System.Guid.Empty,
                SoftwareVersion = locked_SoftwareVersion
            };
            this.occurrences.Add(occurrence);
        }

        public void LoadRegistries(Stream stream)
        {
            // Reads from the start whatever position the filler of the stream left.
            stream.Seek(0, SeekOrigin.Begin);

            // The XML root is the List<Occurrence> itself, matching what Save writes, so saved
            // data loads back here.
            var xmlSerializer = new XmlSerializer(typeof(List<Occurrence>));
            using (var reader = XmlReader.Create(stream))
            {
                var occurrences = xmlSerializer.Deserialize(reader) as List<Occurrence>;
                this.occurrences = occurrences;
            }
        }

        public void Save(Stream stream)
        {
            var xmlSerializer = new XmlSerializer(typeof(List<Occurrence>));
            xmlSerializer.Serialize(stream, this.occurrences);

            // Rewinds so that whoever receives the stream, such as the service storing it, can
            // read it from its start.
            stream.Seek(0, SeekOrigin.Begin);
        }
    }
}
