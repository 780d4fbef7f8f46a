/*
 * Mirrors the select-target view model's selection. SelectedTarget is read straight from that
 * model, and each TargetSelectedChanged raises PropertyChanged for SelectedTarget so bound views
 * read it again.
 */
using System.ComponentModel;
using TargetWizard.TargetPages.SelectTargetPage.TargetEntries;

namespace TargetWizard.TargetPages.SelectTargetPage;

/// <summary>
/// Follows the select-target page's selection for the information view.
/// </summary>
public class SelectTargetPageInfoViewModel : INotifyPropertyChanged
{
    private readonly ISelectTargetViewModel selectTargetViewModel;

    public SelectTargetPageInfoViewModel(ISelectTargetViewModel selectTargetViewModel)
    {
        this.selectTargetViewModel = selectTargetViewModel;
        selectTargetViewModel.TargetSelectedChanged += (sender, args) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedTarget)));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// No copy is kept, so each read gives the source's current selection.
    /// </summary>
    public ITargetEntry SelectedTarget => selectTargetViewModel.SelectedTarget;
}
