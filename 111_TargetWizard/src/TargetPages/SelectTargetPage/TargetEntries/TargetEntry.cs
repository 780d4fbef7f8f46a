/*
 * Wraps a target model for display, exposing its names and an information text computed in
 * advance.
 */
using CommunityToolkit.Diagnostics;
using TargetWizard.TargetModels;

namespace TargetWizard.TargetPages.SelectTargetPage.TargetEntries;

internal class TargetEntry : ITargetEntry
{
    public TargetEntry(ITargetModel model, string description)
    {
        Guard.IsNotNull(model, "model");
        Information = description;
        Model = model;
    }

    public string Name => Model.Name;

    public string ShortName => !string.IsNullOrEmpty(Model.ShortName) ? Model.ShortName : Name;

    public string DetailedName => Model.DetailedName;

    public string DisplayNameSeries => Model.Series;

    /// <summary>
    /// Removes every occurrence of the series from the short name, so short name "AB 10" with
    /// series "AB " gives "10"; without a series the short name is used as is.
    /// </summary>
    public string DisplayNameModel => !string.IsNullOrEmpty(DisplayNameSeries)
        ? ShortName.Replace(DisplayNameSeries, string.Empty)
        : ShortName;

    public string Information { get; }

    public ITargetModel Model { get; }

    public string UnavailableReason => Model.UnavailableReason;
}
