/*
 * Holds one category's targets plus the subset shown after filtering. The view model fills Targets
 * and then calls Filter or ResetFilter to rebuild FilteredTargets.
 */
using System.Collections.ObjectModel;
using System.Linq;
using TargetWizard.TargetPages.SelectTargetPage.TargetEntries;

namespace TargetWizard.TargetPages.SelectTargetPage;

public class TargetFamily
{
    public TargetFamily(string name)
    {
        Name = name;
        Targets = new ObservableCollection<ITargetEntry>();
        FilteredTargets = new ObservableCollection<ITargetEntry>();
    }

    public string Name { get; set; }

    public ObservableCollection<ITargetEntry> Targets { get; }

    public ObservableCollection<ITargetEntry> FilteredTargets { get; }

    public void Filter(string filterText)
    {
        FilteredTargets.Clear();
        // Case-insensitive substring match on target names, so "ab" matches "XAB-1".
        var filteredTargets = Targets.Where(target => target.Name.ToUpperInvariant().Contains(filterText.ToUpperInvariant()));
        foreach (var filteredTarget in filteredTargets)
        {
            FilteredTargets.Add(filteredTarget);
        }
    }

    public void ResetFilter()
    {
        // Restores all targets, keeping their order in Targets.
        FilteredTargets.Clear();
        foreach (var targetEntry in Targets)
        {
            FilteredTargets.Add(targetEntry);
        }
    }
}
