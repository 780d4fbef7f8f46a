/*
 * A user control with a split container filling it, each panel holding a code text area under its
 * title label. Callers fill the two sides with SetText and SetTitles, and reach the areas directly
 * through TextAreaLeft and TextAreaRight for anything else.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// Two code panes side by side, each under its title: the old code on the left, the new one
    /// on the right.
    /// </summary>
    public class DualTextArea : UserControl
    {
        private readonly Label _lblTitleLeft;
        private readonly Label _lblTitleRight;
        private readonly STTextArea _textAreaLeft;
        private readonly STTextArea _textAreaRight;

        public DualTextArea()
        {
            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            _textAreaLeft = new STTextArea();
            _textAreaLeft.Dock = DockStyle.Fill;
            _textAreaRight = new STTextArea();
            _textAreaRight.Dock = DockStyle.Fill;
            _lblTitleLeft = new Label();
            _lblTitleLeft.Dock = DockStyle.Top;
            _lblTitleRight = new Label();
            _lblTitleRight.Dock = DockStyle.Top;
            // Each text area is added before its label. WinForms docks the last-added control
            // first, so the label takes the top edge and the text area fills the space left below
            // it.
            split.Panel1.Controls.Add(_textAreaLeft);
            split.Panel1.Controls.Add(_lblTitleLeft);
            split.Panel2.Controls.Add(_textAreaRight);
            split.Panel2.Controls.Add(_lblTitleRight);
            Controls.Add(split);
        }

        internal STTextArea TextAreaLeft
        {
            get { return _textAreaLeft; }
        }

        internal STTextArea TextAreaRight
        {
            get { return _textAreaRight; }
        }

        /// <summary>
        /// The first list goes to the left pane and the second to the right, matching the panel
        /// order built in the constructor.
        /// </summary>
        internal void SetText(List<STCodeLine> linesLeft, List<STCodeLine> linesRight)
        {
            _textAreaLeft.SetText(linesLeft, false);
            _textAreaRight.SetText(linesRight, false);
        }

        internal void SetTitles(string stTitleLeft, string stTitleRight)
        {
            _lblTitleLeft.Text = stTitleLeft;
            _lblTitleRight.Text = stTitleRight;
        }
    }
}
