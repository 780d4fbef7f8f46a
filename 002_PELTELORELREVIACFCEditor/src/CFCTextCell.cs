/*
 * Abstract base for CFC editor cells that show editable text. Subclasses supply the string format,
 * the selection and the BeginEdit/EndEdit/DoEdit editing cycle. This class raises the BeforeEdit,
 * AfterEdit and EditDone events through protected On* methods. It also draws compiler-message
 * underlines beneath the text, measuring the text once and caching the resulting rectangle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Messages;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.CFCEditor
{
    abstract class CFCTextCell : CFCCell, ICFCTextCell, ICFCCell, IGfxCell
    {
        protected Rectangle _measuredDisplayStringRect = Rectangle.Empty;

        protected CFCTextCell(GfxEdAdapter adapter, long nItemId)
            : base(adapter, nItemId)
        {
        }



        #region Edit Event
        public event CancelEventHandler BeforeEdit;
        public event AfterEditCancelEventHandler AfterEdit;


        public abstract System.Drawing.StringFormat StringFormat
        {
            get;
        }

        public abstract int SelectionStart
        {
            get;
        }

        public abstract int SelectionLength
        {
            get;
        }

        public event EditDoneEventHandler EditDone;

        /// <summary>
        /// Raised only when a handler is attached; handlers can set Cancel on e, and the caller
        /// reads it back from the same object.
        /// </summary>
        protected virtual void OnBeforeEdit(CancelEventArgs e)
        {
            if (BeforeEdit != null)
                BeforeEdit(this, e);
        }

        protected virtual void OnAfterEdit(AfterEditCancelEventArgs e)
        {
            if (AfterEdit != null)
                AfterEdit(this, e);
        }

        protected virtual void OnEditDone(EventArgs e)
        {
            if (EditDone != null)
                EditDone(this, e);
        }

        /// <summary>
        /// After the base handling, a text cell inside a CFCInputElementCell asks that parent to
        /// prepare its value.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);

            GfxCell cell = this.Parent;
            if (cell != null && cell is CFCInputElementCell)
                ((CFCInputElementCell)cell).PrepareValue();
        }

        public abstract bool BeginEdit(int nSelectionStart, int nSelectionLength);

        public abstract bool BeginEdit(char cInitial);

        public abstract bool EndEdit(bool bCancel, bool bByKeyboard);

        public abstract void DoEdit(string stNewText);
        #endregion

        #region MessageIndication Members
        /// <summary>
        /// Only one indication is drawn, picked by priority: precompile error (wavy red), other
        /// error (straight red), precompile warning (wavy blue), other warning (straight blue).
        /// OnlyMessage counts as an error. For example, a non-precompile error together with a
        /// precompile warning draws a straight red line.
        /// </summary>
        internal void DrawMessageIndication(Graphics g, IEnumerable<MessageIndication> messages)
        {
            var coError = messages.FirstOrDefault(p => p.Precompile == true && (p.Severity == Severity.OnlyMessage || p.Severity == Severity.Error));
            var inError = messages.FirstOrDefault(p => p.Precompile == false && (p.Severity == Severity.OnlyMessage || p.Severity == Severity.Error));
            var coWarning = messages.FirstOrDefault(p => p.Precompile == true && p.Severity == Severity.Warning);
            var inWarning = messages.FirstOrDefault(p => p.Precompile == false && p.Severity == Severity.Warning);

            Rectangle displayStringRectangle = GetMeasuredDisplayStringRect(g);

            if (coError != null)
            {
                Common.DrawWavyMessageIndication(g, Pens.Red, displayStringRectangle);
            }
            else if (inError != null)
            {
                Common.DrawLineMessageIndication(g, Pens.Red, displayStringRectangle);
            }
            else if (coWarning != null)
            {
                Common.DrawWavyMessageIndication(g, Pens.Blue, displayStringRectangle);
            }
            else if (inWarning != null)
            {
                Common.DrawLineMessageIndication(g, Pens.Blue, displayStringRectangle);
            }
        }

        protected Rectangle GetMeasuredDisplayStringRect(Graphics g)
        {
            // A cached rectangle is returned until the protected field is set back to Empty.
            if (!_measuredDisplayStringRect.IsEmpty)
            {
                return _measuredDisplayStringRect;
            }

            Rectangle rect = Rectangle.Empty;

            // Measuring with a clone keeps the forced Near alignment from changing the subclass's
            // format.
            StringFormat newSF = this.StringFormat.Clone() as StringFormat;
            newSF.Alignment = StringAlignment.Near;

            string textDisplayed;
            bool paddedSpace = false;
            // A CFCSynEdTextCell's DisplayText is measured instead of Text when it is non-empty
            // and differs from Text. In that case the result is later widened by half a grid size.
            string padded = (this as CFCSynEdTextCell)?.DisplayText;
            if (!string.IsNullOrEmpty(padded) && Text != padded)
            {
                textDisplayed = padded;
                paddedSpace = true;
            }
            else
            {
                textDisplayed = Text;
            }
            // GDI+ accepts at most 32 measurable character ranges per call, so the text is
            // measured in chunks of up to 32 characters, one range per character.
            IEnumerable<string> chunks = Common.ChunkUpTo(textDisplayed, 32);

            int lastRectWidth = 0;
            int lines = 0;
            foreach (string chunkedText in chunks)
            {
                List<CharacterRange> charRanges = new List<CharacterRange>();
                for (int i = 0; i < chunkedText.Length; i++)
                {
                    charRanges.Add(new CharacterRange(i, 1));
                }
                newSF.SetMeasurableCharacterRanges(charRanges.ToArray());

                Region[] stringRegions = g.MeasureCharacterRanges(chunkedText, Font, AbsoluteBounds, newSF);
                for (int i = 0; i < stringRegions.Count(); i++)
                {
                    // The first character's box sets the position and height; every later
                    // character, in any chunk, only adds its width. The result is a single box as
                    // wide as all the characters together.
                    Rectangle characterRect = Rectangle.Round(stringRegions[i].GetBounds(g));
                    if (rect.IsEmpty)
                    {
                        rect = characterRect;
                    }
                    else
                    {
                        rect.Width += characterRect.Width;
                        lastRectWidth = characterRect.Width;
                    }
                }
                lines++;
            }
            // Beyond three chunks, three more widths of the last character are added. For example,
            // 100 characters form 4 chunks and gain 3 times the last character's width.
            if (lines > 3)
            {
                rect.Width += 3 * lastRectWidth;
            }

            // Empty text yields no character boxes, so the whole cell bounds are used.
            if (rect.IsEmpty)
            {
                _measuredDisplayStringRect = AbsoluteBounds;
            }
            else
            {
                _measuredDisplayStringRect = rect;
            }

            // when padded space is drawn, the menu bar blanket is over it in some cases
            if (paddedSpace)
                _measuredDisplayStringRect.Width += Adapter.GridSize / 2;

            return _measuredDisplayStringRect;
        }
        #endregion
        #region IGfxCell Members

        /// <summary>
        /// Each IGfxCell member forwards to the cell's own property or method.
        /// </summary>
        Rectangle IGfxCell.Bounds { get { return this.Bounds; } }

        string IGfxCell.Text { get { return this.Text; } }

        bool IGfxCell.Enabled { get { return this.Enabled; } }

        bool IGfxCell.Visible { get { return this.Visible; } }

        void IGfxCell.Focus() { this.Focus(); }

        #endregion
    }
}
