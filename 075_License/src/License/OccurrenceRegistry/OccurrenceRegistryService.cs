/*
 * Loads and stores a project's occurrence registry in the project's named auxiliary file entries.
 * Loading fills a fresh registry from the legacy entry, then from the XML entry, reading each only
 * if it exists. Saving writes only the XML entry, so the legacy entry is left as it is.
 */
using PELTELOR.ElreVia.Core.Components;

namespace License.OccurrenceRegistry
{
    [TypeGuid("{abf99b55-ae92-4a80-8e0c-9391ac129031}")]
    public class OccurrenceRegistryService : IOccurrenceRegistryService
    {
        private const string LegacyFileRegistriesName = "ProjectTimestampHash_6b2d8ac0";
        private const string FileRegistriesName = "ProjectHistoryAuxiliaryFileEntry";

        public IOccurrenceRegistry LoadOrCreate(int projectHandle)
        {
            var registry = new OccurrenceRegistry();

            bool existsLegacy = AP.Deps.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, LegacyFileRegistriesName);
            // Order matters here. LoadRegistries replaces the list, so the legacy import record
            // survives only when no XML entry exists.
            LoadRegistryData(existsLegacy, LegacyFileRegistriesName, registry.LoadLegacyRegistries);

            bool exists = AP.Deps.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, FileRegistriesName);
            LoadRegistryData(exists, FileRegistriesName, registry.LoadRegistries);

            return registry;

            // Copies the named entry into a new memory stream and passes it to the registry
            // loader, then disposes the stream. A false condition skips the read entirely.
            void LoadRegistryData(bool condition, string fileName, System.Action<System.IO.MemoryStream> loadAction)
            {
                if (!condition)
                {
                    return;
                }

                using (var memoryStream = new System.IO.MemoryStream())
                {
                    AP.Deps.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, fileName, memoryStream);

                    loadAction(memoryStream);
                }
            }
        }

        public void Save(int projectHandle, IOccurrenceRegistry registry)
        {
            using (var memoryStream = new System.IO.MemoryStream())
            {
                ((OccurrenceRegistry)registry).Save(memoryStream);

                AP.Deps.ObjectMgr.PutAuxiliaryFileEntry(projectHandle, FileRegistriesName, memoryStream);
            }
        }
    }
}
