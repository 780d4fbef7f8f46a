namespace License.OccurrenceRegistry
{
    /// <summary>
    /// Loads and stores a project's licensing history in the project's auxiliary file entries.
    /// </summary>
    public interface IOccurrenceRegistryService
    {
        IOccurrenceRegistry LoadOrCreate(int projectHandle);

        void Save(int projectHandle, IOccurrenceRegistry registry);
    }
}
