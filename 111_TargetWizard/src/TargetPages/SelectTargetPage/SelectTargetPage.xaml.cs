using System.Windows.Controls;
using System.Windows.Input;

namespace TargetWizard.TargetPages.SelectTargetPage;

/// <summary>
/// Search box and the target families with their targets; the view model's commands do the work.
/// </summary>
public partial class SelectTargetPage : UserControl
{
    public SelectTargetPage()
    {
        InitializeComponent();
    }

    private void SearchBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        (DataContext as SelectTargetViewModel)?.DownArrowKeyClick.Execute(e);
    }
}
