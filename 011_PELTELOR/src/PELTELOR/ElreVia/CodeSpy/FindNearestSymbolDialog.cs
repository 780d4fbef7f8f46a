/*
 * Reports which compiled POU of the application set holds or comes just before an address typed as
 * an area and a hex offset. The Find button passes both text boxes to Find and shows the returned
 * string in the label. Find uses no form state except the application set, so it can also be
 * called directly. Each search scans AllPOUs again, so the result reflects the set as it is when
 * the button is clicked.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy
{
    /// <summary>
    /// Finds the compiled POU nearest to an address of the compiled application: the one whose
    /// code holds the address, else the nearest one below it in the same area.
    /// </summary>
    public class FindNearestSymbolDialog : Form
    {
        private readonly ILMCompiledApplicationSet _lmcomcon;
        private readonly TextBox _txtArea = new TextBox();
        private readonly TextBox _txtOffset = new TextBox();
        private readonly Button _btnFind = new Button();
        private readonly Label _lblResult = new Label();

        public FindNearestSymbolDialog(ILMCompiledApplicationSet lmcomcon)
        {
            _lmcomcon = lmcomcon;
            Text = "Find nearest symbol";
            Width = 400;
            Height = 160;
            _txtArea.SetBounds(10, 10, 60, 20);
            _txtOffset.SetBounds(80, 10, 120, 20);
            _btnFind.SetBounds(210, 8, 80, 24);
            _btnFind.Text = "Find";
            _btnFind.Click += (sender, e) => _lblResult.Text = Find(_txtArea.Text, _txtOffset.Text);
            _lblResult.SetBounds(10, 45, 370, 60);
            Controls.AddRange(new Control[] { _txtArea, _txtOffset, _btnFind, _lblResult });
        }

        /// <summary>
        /// The area is given in decimal, the offset in hex (with or without "0x").
        /// </summary>
        internal string Find(string stArea, string stOffset)
        {
            ushort usArea;
            int iOffset;
            stOffset = stOffset.Trim();
            if (stOffset.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                stOffset = stOffset.Substring(2);
            // The area is parsed as decimal and the offset as hex, after any prefix has been
            // removed. If either parse fails, the search ends with a message instead of an
            // exception.
            if (!ushort.TryParse(stArea.Trim(), out usArea) || !int.TryParse(stOffset, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out iOffset))
                return "Invalid address";
            ICompiledPOU nearest = null;
            int iNearestOffset = -1;
            foreach (ICompiledPOU cpou in _lmcomcon.AllPOUs ?? new ICompiledPOU4[0])
            {
                IDataLocation location = cpou.CompiledCode != null ? cpou.CompiledCode.Location : null;
                // Keeps the POU in the same area with the highest start that is not above the
                // target. On equal starts the later POU replaces the earlier one. The starting
                // value of -1 lets the first candidate in.
                if (location == null || location.Area != usArea || location.Offset > iOffset || location.Offset < iNearestOffset)
                    continue;
                nearest = cpou;
                iNearestOffset = location.Offset;
            }
            if (nearest == null)
                return "No symbol found";
            int iDistance = iOffset - iNearestOffset;
            // Example: a POU at 0x100 with 0x40 bytes. Target 0x120 gives a distance of 0x20, so
            // "in". Target 0x150 gives 0x50, which is at or past the size, so "after".
            string stWhere = iDistance < nearest.CompiledCode.CodeSize ? "in" : "after";
            return string.Format("{0} + 0x{1:X} ({2} its code of {3} bytes)", nearest.Name, iDistance, stWhere, nearest.CompiledCode.CodeSize);
        }
    }
}
