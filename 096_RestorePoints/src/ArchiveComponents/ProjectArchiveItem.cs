using PELTELOR.ElreVia.ProjectArchive;

namespace RestorePoints.ArchiveComponents
{
    /// <summary>
    /// One item of a project archive category, named by the id the category gives it.
    /// </summary>
    internal class ProjectArchiveItem : IProjectArchiveItem
    {
        public ProjectArchiveItem(IProjectArchiveCategory category, string id)
        {
            Category = category;
            Id = id;
        }

        public IProjectArchiveCategory Category { get; }

        public string Id { get; }
    }
}
