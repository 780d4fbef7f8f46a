using System.Windows.Controls;

namespace TargetWizard.TargetPages.SelectTargetPage;

/// <summary>
/// Shows the details of the selected target.
/// </summary>
public partial class SelectTargetPageInfo : UserControl
{
    public SelectTargetPageInfo()
    {
        InitializeComponent();
    }
}
