/*
 * Produces the entries listed on the target selection page. Create runs each initializer against
 * one builder that fills a shared list of target models. It then maps each model to a TargetEntry
 * whose information text comes from BuildInformation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Diagnostics;
using TargetWizard.TargetModels;
using TargetWizard.TargetPages.SelectTargetPage.TargetEntries;
using PELTELOR.ElreVia.Core.Components;

namespace TargetWizard.TargetPages.SelectTargetPage.Factories;

[TypeGuid("{B578692A-DCFA-4A97-B84D-60B64EF2BC39}")]
internal class TargetWizardEntriesFactory : ITargetWizardEntriesFactory
{
    private readonly ITargetInfoFactory targetInfoFactory;

    private readonly Func<IEnumerable<ITargetWizardModelsInitializer>> getInitializers;

    public TargetWizardEntriesFactory()
        : this(AP.Deps.TargetInfoFactory, AP.Deps.TryCreateTargetWizardModelsInitializers)
    {
    }

    public TargetWizardEntriesFactory(ITargetInfoFactory targetInfoFactory,
        Func<IEnumerable<ITargetWizardModelsInitializer>> getInitializers)
    {
        Guard.IsNotNull(targetInfoFactory, nameof(targetInfoFactory));
        Guard.IsNotNull(getInitializers, nameof(getInitializers));
        this.targetInfoFactory = targetInfoFactory;
        this.getInitializers = getInitializers;
    }

    public IEnumerable<ITargetEntry> Create()
    {
        var modelInitializers = getInitializers();
        List<ITargetModel> targetModels = new List<ITargetModel>();
        var builder = new TargetWizardModelsBuilder(targetModels);

        foreach (var initializer in modelInitializers)
        {
            initializer.Initialize(builder);
        }

        // Select is deferred, so the models are converted, and the info factory queried, each time
        // the result is enumerated.
        return targetModels.Select(ConvertToTargetEntry);
    }

    private ITargetEntry ConvertToTargetEntry(ITargetModel targetModel)
    {
        var description = BuildInformation(targetModel);
        return new TargetEntry(targetModel, description);
    }

    /// <summary>
    /// Prefers the settings-based summary. When that is empty or whitespace, the model's
    /// Description is used with each ", " turned into a line break, so "A, B" becomes two lines.
    /// </summary>
    private string BuildInformation(ITargetModel targetModel)
    {
        var detailedDescription = targetInfoFactory.Create(targetModel.DeviceIdentification);
        if (!string.IsNullOrWhiteSpace(detailedDescription))
        {
            return detailedDescription;
        }

        return targetModel.Description.Replace(", ", Environment.NewLine);
    }
}
