/*
 * Immutable pairing of an archive category with an item id string, both fixed at construction and
 * exposed read-only through IProjectArchiveItem.
 */
using PELTELOR.ElreVia.ProjectArchive;
namespace PELTELOR.ElreVia.ScriptDriverProjects {
  internal class ProjectArchiveItem : IProjectArchiveItem {
    private readonly IProjectArchiveCategory _category;
    private readonly string _id;
    internal ProjectArchiveItem(IProjectArchiveCategory category, string stId) {
      _category = category;
      _id = stId;
    }
    public IProjectArchiveCategory Category {
      get { return _category; }
    }
    public string Id {
      get { return _id; }
    }
  }
}
