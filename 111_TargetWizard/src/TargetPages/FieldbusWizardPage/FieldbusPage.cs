/*
 * Wraps the fieldbus view model as a wizard page. The constructor builds a view bound to the model
 * and an information panel that shows the target's detailed name. UpdateXML passes the wizard XML
 * straight on to the model.
 */
using System.Windows.Controls;
using System.Xml.Linq;
using CommunityToolkit.Diagnostics;

namespace TargetWizard.TargetPages.FieldbusWizardPage;

/// <summary>
/// Wizard page for choosing the fieldbus devices to add beneath the target.
/// </summary>
internal class FieldbusPage : IWizardPage
{
    private readonly FieldbusViewModel viewModel;

    public FieldbusPage(FieldbusViewModel viewModel)
    {
        Guard.IsNotNull(viewModel, nameof(viewModel));

        this.viewModel = viewModel;
        Control = new FieldbusView { DataContext = viewModel };
        Information = new ContentControl { Content = viewModel.TargetModel.DetailedName };
    }

    /// <summary>
    /// The id is the same resource text the page shows as its name.
    /// </summary>
    public string Id => Name;

    public string Name => Properties.Resources.Wizard_Fieldbuses;

    public Control Control { get; }

    public Control Information { get; }

    public void UpdateXML(XElement wizardXml) => viewModel.UpdateXML(wizardXml);
}
