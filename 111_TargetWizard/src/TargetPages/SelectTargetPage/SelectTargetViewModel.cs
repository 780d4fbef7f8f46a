/*
 * Backs the target selection page: it groups target entries into families by model category,
 * filters them by search text and tracks the chosen target. The constructor keeps a fixed order:
 * commands first, then Families, then ResetFilter to copy the families into FilteredFamilies, and
 * only then the information view model, which receives this instance. The views are created lazily
 * on first access and bound to this object or to the information view model. UpdateXML writes the
 * selected target's identification into the wizard XML.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Diagnostics;
using CommunityToolkit.Mvvm.Input;
using NetExtensions;
using TargetWizard.TargetPages.SelectTargetPage.Factories;
using TargetWizard.TargetPages.SelectTargetPage.TargetEntries;
using Utility.Xml;
using XmlWriter = Utility.Xml.XmlWriter;

namespace TargetWizard.TargetPages.SelectTargetPage;

public class SelectTargetViewModel : ISelectTargetViewModel, IWizardPage
{
    /// <summary>
    /// Starts empty, which matches the unfiltered state set up by the constructor.
    /// </summary>
    private string searchText = string.Empty;

    private ITargetEntry selectedTarget;

    private Control control;

    private Control informationControl;

    private SelectTargetPageInfoViewModel informationViewModel;

    public SelectTargetViewModel()
        : this(AP.Deps.TargetWizardEntriesFactory)
    {
    }

    public ObservableCollection<TargetFamily> Families { get; } = new ObservableCollection<TargetFamily>();

    public ObservableCollection<TargetFamily> FilteredFamilies { get; } = new ObservableCollection<TargetFamily>();

    public SelectTargetViewModel(ITargetWizardEntriesFactory targetWizardEntriesFactory)
    {
        Guard.IsNotNull(targetWizardEntriesFactory, "targetWizardEntriesFactory");
        var targetWizardEntries = targetWizardEntriesFactory.Create();
        SetCommands();
        SetTargetFamilies(targetWizardEntries);
        ResetFilter();
        informationViewModel = new SelectTargetPageInfoViewModel(this);
    }

    public event EventHandler TargetSelectedChanged;

    public ICommand SelectedTargetChangedCommand { get; private set; }

    public ICommand DownArrowKeyClick { get; private set; }

    /// <summary>
    /// Each assignment reruns Filter with the new text.
    /// </summary>
    public string SearchText
    {
        get => searchText;
        set
        {
            searchText = value;
            Filter(searchText);
        }
    }

    public ITargetEntry SelectedTarget
    {
        get => selectedTarget;
        // The event fires on every assignment, even when the same entry is set again.
        set
        {
            selectedTarget = value;
            TargetSelectedChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public string Id => Name;

    public string Name => Properties.Resources.Wizard_Controller;

    /// <summary>
    /// Created on first access and bound to this view model; later reads return the same instance.
    /// </summary>
    public Control Control
    {
        get
        {
            if (control == null)
            {
                control = new SelectTargetPage();
                control.DataContext = this;
            }

            return control;
        }
    }

    public Control Information
    {
        get
        {
            if (informationControl == null)
            {
                informationControl = new SelectTargetPageInfo();
                informationControl.DataContext = informationViewModel;
            }

            return informationControl;
        }
    }

    public bool IsToCreateDirectory { get; set; }

    /// <summary>
    /// Matching is case-insensitive via upper-invariant comparison. A family that matches by its
    /// own name shows all its targets; a family kept only because a target matches has its
    /// targets narrowed to the matches.
    /// </summary>
    public void Filter(string filterText)
    {
        // Cleared first because ResetFilter only appends; without this step the families would be
        // listed twice.
        FilteredFamilies.Clear();

        if (string.IsNullOrWhiteSpace(filterText))
        {
            ResetFilter();
        }
        else
        {
            var filteredTargetFamilies = Families
                .Where(family => (family.Name.ToUpperInvariant().Contains(filterText.ToUpperInvariant()) 
                                  || family.Targets.Any(target => target.Name.ToUpperInvariant()
                                      .Contains(filterText.ToUpperInvariant()))));
            foreach (var targetFamily in filteredTargetFamilies)
            {
                FilteredFamilies.Add(targetFamily);
                if (!targetFamily.Name.ToUpperInvariant().Contains(filterText.ToUpperInvariant()))
                {
                    targetFamily.Filter(filterText);
                }
                else
                {
                    targetFamily.ResetFilter();
                }
            }
        }
    }

    public void ResetFilter()
    {
        foreach (var family in Families)
        {
            FilteredFamilies.Add(family);
            family.ResetFilter();
        }
    }

    /// <summary>
    /// Expects SelectedTarget to be set. The Name attribute is always the literal "Device", while
    /// the type, id and version come from the device identification.
    /// </summary>
    public void UpdateXML(System.Xml.Linq.XElement wizardXml)
    {
        var deviceIdentification = SelectedTarget.Model.DeviceIdentification;
        XmlWriter.UpdateValuesByXPath(wizardXml,
            ("Target/@Name", "Device"),
            ("Target/@Type", deviceIdentification.Type),
            ("Target/@Id", deviceIdentification.Id),
            ("Target/@Version", deviceIdentification.Version));
    }

    /// <summary>
    /// GroupBy keeps the order in which each category first appears, so families follow the order
    /// of the entries, and entries with the same category end up in one family.
    /// </summary>
    internal void SetTargetFamilies(IEnumerable<ITargetEntry> entries)
    {
        var groupedEntries = entries.GroupBy(entry => entry.Model.Category);
        foreach (var group in groupedEntries)
        {
            var targetFamily = new TargetFamily(group.Key);
            targetFamily.Targets.AddRange(group);

            Families.Add(targetFamily);
        }
    }

    private void SetCommands()
    {
        SelectedTargetChangedCommand =
            new RelayCommand<RoutedEventArgs>(TreeViewItem_Selected);
        DownArrowKeyClick = 
            new RelayCommand<KeyEventArgs>(SearchBox_DownArrowClick);
    }

    /// <summary>
    /// Ignores selection events whose source is not a tree item, or whose item is not bound to an
    /// ITargetEntry, so only target nodes change SelectedTarget.
    /// </summary>
    private void TreeViewItem_Selected(RoutedEventArgs args)
    {
        if (args.Source is not TreeViewItem treeViewItem)
        {
            return;
        }

        if (treeViewItem?.DataContext is not ITargetEntry command)
        {
            return;
        }

        SelectedTarget = command;
    }

    /// <summary>
    /// On the Down key, focus moves from the search box to the family list, and the first entry in
    /// the Targets of the first shown family is selected, or null when no family is shown.
    /// </summary>
    private void SearchBox_DownArrowClick(KeyEventArgs args)
    {
        if (args.Key == System.Windows.Input.Key.Down)
        {
            ((SelectTargetPage)Control).TargetFamilyListView.Focus();
            SelectedTarget = FilteredFamilies.FirstOrDefault()?.Targets.FirstOrDefault();
        }
    }
}
