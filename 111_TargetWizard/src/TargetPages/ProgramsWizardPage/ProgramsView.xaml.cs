using System.Windows.Controls;

namespace TargetWizard.TargetPages.ProgramsWizardPage;

/// <summary>
/// Lists the programs of each group with a language choice per program.
/// </summary>
public partial class ProgramsView : UserControl
{
    public ProgramsView()
    {
        InitializeComponent();
    }
}
