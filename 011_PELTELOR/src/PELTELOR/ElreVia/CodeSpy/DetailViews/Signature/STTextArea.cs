/*
 * Shows lines of code read-only in a SynEdControl, coloring each token kind with colors read from
 * OptionsHelper. SetText is the main entry point. On its first call it copies the option colors
 * into fields and turns them into syntax styles. Every call then joins the lines, chooses a
 * folding mode, installs a TokenMarker built from those lines, and replaces the text, unlocking
 * the buffer only for that update. ScrollToLine moves the view and selection to a line of the
 * loaded text. Colors are read once per instance, so options changed later do not reach a control
 * that already exists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.STCode;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
    /// <summary>
    /// User control that hosts a single docked SynEdControl and acts as the outer layer that
    /// callers feed code lines to.
    /// </summary>
    public class STTextArea : UserControl
    {
        /// <summary>
        /// Each token kind has a foreground and background pair, filled once by
        /// AssignColorsFromOptions; SetSynEdStyle reads only the foreground of each pair.
        /// </summary>
        private Color _cBooleanForeground;
        private Color _cBooleanBackground;
        private Color _cCommentForeground;
        private Color _cCommentBackground;
        private Color _cDateAndTimeForeground;
        private Color _cDateAndTimeBackground;
        private Color _cDateForeground;
        private Color _cDateBackground;
        private Color _cDirectVariableForeground;
        private Color _cDirectVariableBackground;
        private Color _cDocCommentForeground;
        private Color _cDocCommentBackground;
        private Color _cDoubleByteStringForeground;
        private Color _cDoubleByteStringBackground;
        private Color _cDurationForeground;
        private Color _cDurationBackground;
        private Color _cErrorForeground;
        private Color _cErrorBackground;
        private Color _cIdentifierForeground;
        private Color _cIdentifierBackground;
        private Color _cIntegerForeground;
        private Color _cIntegerBackground;
        private Color _cKeywordForeground;
        private Color _cKeywordBackground;
        private Color _cOperatorForeground;
        private Color _cOperatorBackground;
        private Color _cPragmaForeground;
        private Color _cPragmaBackground;
        private Color _cRealForeground;
        private Color _cRealBackground;
        private Color _cRegionPragmaForeground;
        private Color _cRegionPragmaBackground;
        private Color _cSingleByteStringForeground;
        private Color _cSingleByteStringBackground;
        private Color _cTimeOfDayForeground;
        private Color _cTimeOfDayBackground;

        /// <summary>
        /// Ensures option colors are read and styles built only once per instance; SetText checks
        /// it, and AssignColorsFromOptions checks it again, so calling either first is fine.
        /// </summary>
        private bool _bColorsAssigned = false;

        /// <summary>
        /// The token marker the editor buffer held before the first SetText. It is kept so every
        /// new TokenMarker is given this original marker, not the TokenMarker installed by the
        /// previous call.
        /// </summary>
        private ITokenMarker _defaultTokenMarker;

        /// <summary>
        /// The list passed to the most recent SetText, including a null or empty one; returned
        /// unchanged by Codelines.
        /// </summary>
        private List<STCodeLine> _codelines = null;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The editor that does all display and highlighting; created and configured in
        /// InitializeComponent.
        /// </summary>
        private SynEdControl _synEdControl;

        public STTextArea()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gives callers direct access to the inner editor, for example to handle its events or
        /// change settings this class does not cover.
        /// </summary>
        public SynEdControl UnderlyingTextBox
        {
            get { return _synEdControl; }
        }

        /// <summary>
        /// Assigns the colors of the text elements (like strings or keywords) to the current setting in the options defined by the user
        /// </summary>
        private void AssignColorsFromOptions()
        {
            // The flag is raised before copying, so a later call skips the whole block, including
            // the style rebuild.
            if (!_bColorsAssigned)
            {
                _bColorsAssigned = true;
                _cBooleanForeground = OptionsHelper.BooleanForegroundColor;
                _cBooleanBackground = OptionsHelper.BooleanBackgroundColor;
                _cCommentForeground = OptionsHelper.CommentForegroundColor;
                _cCommentBackground = OptionsHelper.CommentBackgroundColor;
                _cDateAndTimeForeground = OptionsHelper.DateAndTimeForegroundColor;
                _cDateAndTimeBackground = OptionsHelper.DateAndTimeBackgroundColor;
                _cDateForeground = OptionsHelper.DateForegroundColor;
                _cDateBackground = OptionsHelper.DateBackgroundColor;
                _cDirectVariableForeground = OptionsHelper.DirectVariableForegroundColor;
                _cDirectVariableBackground = OptionsHelper.DirectVariableBackgroundColor;
                _cDocCommentForeground = OptionsHelper.DocCommentForegroundColor;
                _cDocCommentBackground = OptionsHelper.DocCommentBackgroundColor;
                _cDoubleByteStringForeground = OptionsHelper.DoubleByteStringForegroundColor;
                _cDoubleByteStringBackground = OptionsHelper.DoubleByteStringBackgroundColor;
                _cDurationForeground = OptionsHelper.DurationForegroundColor;
                _cDurationBackground = OptionsHelper.DurationBackgroundColor;
                _cErrorForeground = OptionsHelper.ErrorForegroundColor;
                _cErrorBackground = OptionsHelper.ErrorBackgroundColor;
                _cIdentifierForeground = OptionsHelper.IdentifierForegroundColor;
                _cIdentifierBackground = OptionsHelper.IdentifierBackgroundColor;
                _cIntegerForeground = OptionsHelper.IntegerForegroundColor;
                _cIntegerBackground = OptionsHelper.IntegerBackgroundColor;
                _cKeywordForeground = OptionsHelper.KeywordForegroundColor;
                _cKeywordBackground = OptionsHelper.KeywordBackgroundColor;
                _cOperatorForeground = OptionsHelper.OperatorForegroundColor;
                _cOperatorBackground = OptionsHelper.OperatorBackgroundColor;
                _cPragmaForeground = OptionsHelper.PragmaForegroundColor;
                _cPragmaBackground = OptionsHelper.PragmaBackgroundColor;
                _cRealForeground = OptionsHelper.RealForegroundColor;
                _cRealBackground = OptionsHelper.RealBackgroundColor;
                _cRegionPragmaForeground = OptionsHelper.RegionPragmaForegroundColor;
                _cRegionPragmaBackground = OptionsHelper.RegionPragmaBackgroundColor;
                _cSingleByteStringForeground = OptionsHelper.SingleByteStringForegroundColor;
                _cSingleByteStringBackground = OptionsHelper.SingleByteStringBackgroundColor;
                _cTimeOfDayForeground = OptionsHelper.TimeOfDayForegroundColor;
                _cTimeOfDayBackground = OptionsHelper.TimeOfDayBackgroundColor;

                // Runs after all fields are filled, because SetSynEdStyle builds its styles from
                // these fields.
                SetSynEdStyle();
            }
        }

        /// <summary>
        /// Sets the synEdControl style to the values from the options
        /// </summary>
        private void SetSynEdStyle()
        {
            // The font is set by name on the editor's properties, separately from the 9-point
            // Consolas font that InitializeComponent gives the host control.
            _synEdControl.Properties.Font = "Consolas";
            // SyntaxStyles is indexed by casting each TokenMarker constant to int. Every style
            // uses the chosen foreground, a transparent background and regular weight, so any
            // token kind not listed here keeps the editor's existing style.
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.BOOLEAN] = new SyntaxStyle(_synEdControl.Properties, _cBooleanForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.DATE] = new SyntaxStyle(_synEdControl.Properties, _cDateForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.DATE_AND_TIME] = new SyntaxStyle(_synEdControl.Properties, _cDateAndTimeForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.DURATION] = new SyntaxStyle(_synEdControl.Properties, _cDurationForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.TIME_OF_DAY] = new SyntaxStyle(_synEdControl.Properties, _cTimeOfDayForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.DOUBLE_BYTE_STRING] = new SyntaxStyle(_synEdControl.Properties, _cDoubleByteStringForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.SINGLE_BYTE_STRING] = new SyntaxStyle(_synEdControl.Properties, _cSingleByteStringForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.INTEGER] = new SyntaxStyle(_synEdControl.Properties, _cIntegerForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.REAL] = new SyntaxStyle(_synEdControl.Properties, _cRealForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.COMMENT] = new SyntaxStyle(_synEdControl.Properties, _cCommentForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.DOC_COMMENT] = new SyntaxStyle(_synEdControl.Properties, _cDocCommentForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.PRAGMA] = new SyntaxStyle(_synEdControl.Properties, _cPragmaForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.REGION_PRAGMA] = new SyntaxStyle(_synEdControl.Properties, _cRegionPragmaForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.DIRECT_VARIABLE] = new SyntaxStyle(_synEdControl.Properties, _cDirectVariableForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.IDENTIFIER] = new SyntaxStyle(_synEdControl.Properties, _cIdentifierForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.OPERATOR] = new SyntaxStyle(_synEdControl.Properties, _cOperatorForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.KEYWORD] = new SyntaxStyle(_synEdControl.Properties, _cKeywordForeground, Color.Transparent, FontStyle.Regular);
            _synEdControl.Properties.SyntaxStyles[(int)TokenMarker.ERROR] = new SyntaxStyle(_synEdControl.Properties, _cErrorForeground, Color.Transparent, FontStyle.Regular);
        }

        /// <summary>
        /// Initializes the text area with the given text and the given folding strategy.
        /// </summary>
        /// <param name="lines">A list, containing one or more lines of source code</param>
        /// <param name="bEnableFolding">Boolean value, indicating whether folding (code sections that can be expanded/collapsed) is possible, e.g. methods in classes</param>
        internal void SetText(List<STCodeLine> lines, bool bEnableFolding)
        {
            // Colors are applied before the empty check below, so even a call with no lines leaves
            // the editor styled.
            if (!_bColorsAssigned)
            {
                AssignColorsFromOptions();
            }
            // Stored before the empty check, so Codelines reflects a null or empty list while the
            // editor keeps showing the previous text.
            _codelines = lines;
            if (lines == null || lines.Count == 0)
                return;
            StringBuilder sb = new StringBuilder();
            foreach (var line in lines)
            {
                // The lines are concatenated with no separator added here, so any line breaks must
                // come from STCodeLine.ToString.
                sb.Append(line.ToString());
            }
            // The buffer is unlocked only so the text and marker can be replaced; it is locked
            // again at the end, which keeps the viewer read-only for the user.
            _synEdControl.Buffer.ReadOnly = false;
            // set synedit folding strategy (if needed):
            if (bEnableFolding)
            {
                _synEdControl.Properties.Folding = Folding.IndicatorControl;
            }
            else
            {
                _synEdControl.Properties.Folding = Folding.None;
            }
            // Read only once. After the first call the buffer holds a TokenMarker created below,
            // and reading it again would wrap each new marker around the previous one.
            if (_defaultTokenMarker == null)
            {
                _defaultTokenMarker = _synEdControl.Buffer.TokenMarker;
            }
            // A fresh marker is built on every call, so highlighting follows the lines just
            // passed. It is installed before the text is replaced.
            var myTokenMarker = new TokenMarker(lines, _defaultTokenMarker);
            _synEdControl.Buffer.TokenMarker = myTokenMarker;
            _synEdControl.Text = sb.ToString();
            _synEdControl.Buffer.ReadOnly = true;
        }

        internal void ScrollToLine(int iLine)
        {
            _synEdControl.ScrollTo(iLine, 0, false);
            if (iLine > 1)
            {
                int iScreenLine = _synEdControl.FindPhysicalLineByScreenLine(1);
                int iLineInScreen = iLine - iScreenLine;
                int caretOffset = _synEdControl.GetScreenLineStartOffset(iLineInScreen);
                _synEdControl.SetCaretPosition(caretOffset, false);
                _synEdControl.SelectLine();
                _synEdControl.Focus();
            }
        }


        /// <summary>
        /// The lines last given to SetText; the list is the caller's own object, not a copy.
        /// </summary>
        internal List<STCodeLine> Codelines
        {
            get
            {
                return _codelines;
            }
        }

        /// <summary>
        /// Disposes the designer container when it exists, then lets the base control dispose its
        /// child controls, which include the editor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the editor, fills the control with it and sets its editing and display options.
        /// Layout is suspended while the properties are set, so the control is laid out once at the
        /// end rather than after each change.
        /// </summary>
        private void InitializeComponent()
        {
            _synEdControl = new SynEdControl();
            this.SuspendLayout();
            _synEdControl.AcceptsEnter = true;
            _synEdControl.AcceptsEscape = true;
            _synEdControl.AcceptsTab = true;
            _synEdControl.CaretPosition = 0;
            _synEdControl.ControlReturnForNewline = false;
            _synEdControl.Dock = DockStyle.Fill;
            _synEdControl.FirstLine = 0;
            _synEdControl.HorizontalOffset = 0;
            _synEdControl.Location = new Point(0, 0);
            _synEdControl.MultiSelect = false;
            _synEdControl.Name = "_synEdControl";
            _synEdControl.Overwrite = false;
            _synEdControl.PaintReadOnlyState = true;
            _synEdControl.SelectedText = null;
            _synEdControl.Selection = new Selection[0];
            _synEdControl.ShowZoomButtons = true;
            _synEdControl.SingleLine = false;
            _synEdControl.SingleLineCueEvenIfFocused = true;
            _synEdControl.SingleLineCueText = "";
            _synEdControl.Size = new Size(453, 332);
            _synEdControl.TabIndex = 2;
            _synEdControl.ZoomFactor = 1f;
            this.AutoScaleDimensions = new SizeF(7f, 14f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(_synEdControl);
            this.Font = new Font("Consolas", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Name = "STTextArea";
            this.Size = new Size(453, 332);
            this.ResumeLayout(false);
        }
    }
}
