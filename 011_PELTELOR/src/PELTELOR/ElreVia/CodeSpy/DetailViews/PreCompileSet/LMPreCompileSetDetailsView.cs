/*
 * A code spy view that shows a statistics tree table above a read-only text box holding the other
 * details. It creates its own LMPreCompileSetDetailsController with itself as model listener, and
 * forwards ShowDetails, Represents and KindOf to it. The controller calls back through the
 * explicit ILMPreCompileSetDetailsModelListener members to set the table, toggle visibility and
 * append text lines. MiscText and StatisticsModel expose what is currently shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CodeSpy.Common;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet
{
    /// <summary>
    /// Details of a precompile set: the number of signatures of each kind, whether it is a source
    /// library, its namespace and its application.
    /// </summary>
    public class LMPreCompileSetDetailsView : ContextMenuSupportingCodeSpyView, IView, ILMPouSetDetailsView, ILMPreCompileSetDetailsModelListener
    {
        private string _stCaption = string.Empty;
        private string _stDescription = string.Empty;
        private readonly TreeTableView _ttvStatistics = new TreeTableView();
        private readonly TextBox _tbMisc = new TextBox();
        private readonly ILMPreCompileSetDetailsViewListener _listener;

        public LMPreCompileSetDetailsView()
        {
            // A read-only text box 60 pixels high along the bottom edge, for the source library,
            // namespace and application lines.
            _tbMisc.Multiline = true;
            _tbMisc.ReadOnly = true;
            _tbMisc.Dock = DockStyle.Bottom;
            _tbMisc.Height = 60;
            _ttvStatistics.Dock = DockStyle.Fill;
            // The fill control is added before the bottom one, so the text box docks first and the
            // table fills the rest.
            Controls.Add(_ttvStatistics);
            Controls.Add(_tbMisc);
            // The controller keeps this view as its model listener and the view keeps it as its
            // view listener, so each one calls the other.
            _listener = new LMPreCompileSetDetailsController(this);
        }

        public string Caption
        {
            get { return _stCaption; }
        }

        public string Description
        {
            get { return _stDescription; }
        }

        public Icon SmallIcon
        {
            get { return Utils.GetIcon(Utils.ICON_LANGUAGEMODEL); }
        }

        public void SetCaptionAndDescription(string stCaption, string stDescription)
        {
            _stCaption = stCaption;
            _stDescription = stDescription;
            // The caption also becomes the window text, and the frame is asked to refresh the
            // caption it shows.
            Text = stCaption;
            APEnvironment.Engine.Frame.UpdateCaption(this);
        }

        public ELMPouSetsType KindOf
        {
            set { _listener.KindOf = value; }
        }

        public void ShowDetails(ILMPouSet lmPouSet)
        {
            // Clearing first is needed because the listener methods append. Otherwise each call
            // would add three more lines; with a null set, the box stays empty while the table
            // keeps its old model.
            _tbMisc.Clear();
            _listener.ShowDetails(lmPouSet);
        }

        public bool Represents(Guid gdApplication, ELMPouSetsType eWhichPouSet)
        {
            return _listener.Represents(gdApplication, eWhichPouSet);
        }

        /// <summary>
        /// The text of the details shown below the statistics.
        /// </summary>
        internal string MiscText
        {
            get { return _tbMisc.Text; }
        }

        /// <summary>
        /// The statistics table.
        /// </summary>
        internal ITreeTableModel StatisticsModel
        {
            get { return _ttvStatistics.Model; }
        }

        void ILMPreCompileSetDetailsModelListener.SetTableModel(AbstractTreeTableModel tableModel, EEditorPosition eWhichTableModel)
        {
            // Models for any other position are ignored.
            if (eWhichTableModel == EEditorPosition.Statistics)
                _ttvStatistics.Model = tableModel;
        }

        void ILMPreCompileSetDetailsModelListener.SetVisible(EEditorPosition eEditorPosition, bool bVisible)
        {
            // Positions other than Statistics and Misc are ignored.
            if (eEditorPosition == EEditorPosition.Statistics)
                _ttvStatistics.Visible = bVisible;
            else if (eEditorPosition == EEditorPosition.Misc)
                _tbMisc.Visible = bVisible;
        }

        void ILMPreCompileSetDetailsModelListener.ShowSourceLibrary(bool bSourceLibrary)
        {
            // The bool is concatenated as True or False.
            _tbMisc.AppendText("Source library: " + bSourceLibrary + Environment.NewLine);
        }

        void ILMPreCompileSetDetailsModelListener.ShowNamespace(string stNamespace)
        {
            _tbMisc.AppendText("Namespace: " + stNamespace + Environment.NewLine);
        }

        void ILMPreCompileSetDetailsModelListener.ShowApplicationGuid(string stApplicationGuid)
        {
            _tbMisc.AppendText("Application: " + stApplicationGuid + Environment.NewLine);
        }
    }
}
