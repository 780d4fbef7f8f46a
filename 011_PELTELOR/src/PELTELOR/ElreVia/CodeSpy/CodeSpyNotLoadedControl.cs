using System.Windows.Forms;

namespace PELTELOR.ElreVia.CodeSpy
{
    /// <summary>
    /// Stands in the code spy view in place of the tree while no compile context is loaded; shows
    /// a loading hint while one is being loaded.
    /// </summary>
    internal sealed class CodeSpyNotLoadedControl : UserControl
    {
        private readonly ProgressBar _pbLoading;

        public CodeSpyNotLoadedControl()
        {
            _pbLoading = new ProgressBar();
            _pbLoading.Dock = DockStyle.Top;
            _pbLoading.Style = ProgressBarStyle.Marquee;
            _pbLoading.Visible = false;
            Controls.Add(_pbLoading);
        }

        internal void ShowLoadingIndicator(bool bVisible)
        {
            _pbLoading.Visible = bVisible;
        }
    }
}
