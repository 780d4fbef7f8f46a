using System.Windows.Controls;

namespace TargetWizard.TargetPages.ProgramsWizardPage;

/// <summary>
/// Shows the information text of each program group.
/// </summary>
public partial class ProgramsInfoView : UserControl
{
    public ProgramsInfoView()
    {
        InitializeComponent();
    }
}
