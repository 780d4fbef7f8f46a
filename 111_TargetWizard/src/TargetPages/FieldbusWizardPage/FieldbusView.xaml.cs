using System.Windows.Controls;

namespace TargetWizard.TargetPages.FieldbusWizardPage;

/// <summary>
/// Lists the entry ports with a tick box for each master and slave.
/// </summary>
public partial class FieldbusView : UserControl
{
    public FieldbusView()
    {
        InitializeComponent();
    }
}
