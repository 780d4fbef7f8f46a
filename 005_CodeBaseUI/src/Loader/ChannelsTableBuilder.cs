/*
 * Lays out a grid of controls inside a TableLayoutPanel, with a label for each row in column 0 and
 * a label for each column in row 0. Callers first register columns (a name plus a control type)
 * and rows (a name), then call Build once. For each cell, Build creates the column's control type,
 * applies that type's initializer, places the control and binds it through the loader under the
 * property name returned by the caller's delegate. The table's layout is suspended for the whole
 * build and always resumed, even if a step throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CodeBaseUI.Loader
{
    /// <summary>
    /// Registered definitions are kept in insertion order, and Build uses the list index as the
    /// grid position.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "TODO: Fix and remove this when possible.")]
    public class ChannelsTableBuilder
    {
        #region Fields

        /// <summary>
        /// Column definitions in the order they were added; duplicate names are accepted.
        /// </summary>
        private readonly List<ColumnDefinition> _columnsDefs;
        private readonly List<RowDefinition> _rowsDefs;

        /// <summary>
        /// Setup actions keyed by the exact control type. AddColumn accepts only types that are
        /// keys here, so ComboBox is the only accepted type, and subclasses of ComboBox are
        /// rejected.
        /// </summary>
        private readonly Dictionary<Type, Action<Control>> _initializers;

        #endregion

        #region Constructors

        public ChannelsTableBuilder()
        {
            this._columnsDefs = new List<ColumnDefinition>();
            this._rowsDefs = new List<RowDefinition>();

            this._initializers = new Dictionary<Type, Action<Control>>
            {
                {
                    typeof(ComboBox),
                    control => { ((ComboBox)control).Dock = DockStyle.Fill; }
                }
            };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validates the arguments and then appends a column. A null name throws
        /// ArgumentNullException, and an empty or whitespace name throws ArgumentException. The
        /// type must derive from Control and must have an exact entry in the initializer
        /// dictionary.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1000:KeywordsMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible")]
        public void AddColumn(string name, Type controlType)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Cannot be empty.", "name");
            }

            if (controlType == null)
            {
                throw new ArgumentNullException("controlType");
            }

            if (!typeof(Control).IsAssignableFrom(controlType))
            {
                throw new ArgumentException("Must be derived from 'System.Window.Forms.Control'.", "controlType");
            }

            if (!this._initializers.ContainsKey(controlType))
            {
                throw new ArgumentException("The control " + controlType.FullName + " is no supported because it does not have a initializer.", "controlType");
            }

            this._columnsDefs.Add(new ColumnDefinition { Name = name, ControlType = controlType });
        }

        /// <summary>
        /// Appends a row under the same name rules as AddColumn.
        /// </summary>
        public void AddRow(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Cannot be empty.", "name");
            }

            this._rowsDefs.Add(new RowDefinition { Name = name });
        }

        /// <summary>
        /// Fills the table from the registered definitions. Each row first gets its label, then one
        /// bound control per column, then the optional posBuild callback.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        public void Build(FormParameterLoader loader, TableLayoutPanel tableLayout, GetPropertyName getPropertyName, Action<IList<Control>> posBuild = null)
        {
            if (loader == null)
            {
                throw new ArgumentNullException("loader");
            }

            if (tableLayout == null)
            {
                throw new ArgumentNullException("tableLayout");
            }

            if (getPropertyName == null)
            {
                throw new ArgumentNullException("getPropertyName");
            }

            // This padding is used to align with table with the combobox.
            const int ComboBoxMargin = 3;

            try
            {
                // Both offsets are zero. The extra +1 in each cell position reserves row 0 and
                // column 0 for the header labels.
                const int RowOffset = 0;
                const int ColumnOffset = 0;

                tableLayout.SuspendLayout();

                // TABLE CONFIGURATION:
                tableLayout.ColumnCount = this._columnsDefs.Count + 1; // Add one column for label of each row.
                // This changes only the ColumnStyles already in the collection. Raising
                // ColumnCount does not add styles here.
                tableLayout.ColumnStyles.Cast<ColumnStyle>().ToList().ForEach(c => c.SizeType = SizeType.AutoSize);
                // For example, 2 columns and 3 rows give ColumnCount 3 and RowCount 4.
                tableLayout.RowCount = this._rowsDefs.Count + 1; // Add one row for label of each column.
                tableLayout.RowStyles.Cast<RowStyle>().ToList().ForEach(r => r.SizeType = SizeType.AutoSize);

                // If no rows are registered, this loop never runs, so no column header labels are
                // created either.
                foreach (var rowIndex in Enumerable.Range(0, this._rowsDefs.Count))
                {
                    // Configure label for row.
                    var label = new Label();
                    // Row labels go in column 0 at row index + 1; the first row's label lands in
                    // table row 1.
                    tableLayout.Controls.Add(label, ColumnOffset, rowIndex + RowOffset + 1);
                    label.Text = this._rowsDefs[rowIndex].Name;
                    label.AutoSize = true;
                    label.Dock = DockStyle.Fill;
                    label.TextAlign = ContentAlignment.MiddleRight;

                    List<Control> rowControls = new List<Control>();

                    foreach (var columnIndex in Enumerable.Range(0, this._columnsDefs.Count))
                    {
                        // Only configure columns labels in the first row.
                        if (rowIndex == 0)
                        {
                            // Header labels are created while building row 0, so each one is made
                            // once and is placed in table row 0.
                            var columnLabel = new Label();
                            tableLayout.Controls.Add(columnLabel, columnIndex + ColumnOffset + 1, RowOffset);
                            columnLabel.Text = this._columnsDefs[columnIndex].Name;
                            columnLabel.AutoSize = true;
                            columnLabel.Dock = DockStyle.Fill;
                            // The bottom margin is zero and the other sides use the combo box
                            // margin, so the header sits directly above its control.
                            columnLabel.Margin = new Padding(ComboBoxMargin, ComboBoxMargin, ComboBoxMargin, 0);
                            columnLabel.TextAlign = ContentAlignment.BottomCenter;
                        }

                        // Create the configured control.
                        var control = (Control)Activator.CreateInstance(this._columnsDefs[columnIndex].ControlType);
                        // The lookup cannot miss, because the instance comes from a type that
                        // AddColumn accepted only when it had an initializer.
                        this._initializers[control.GetType()](control);

                        // The delegate receives zero-based definition indices, not table cell
                        // coordinates. For column 1 and row 2 it gets (1, 2), and the control goes
                        // into cell (2, 3).
                        var propertyName = getPropertyName(columnIndex, rowIndex);
                        // The control is added to the table before the loader binds it.
                        tableLayout.Controls.Add(control, columnIndex + ColumnOffset + 1, rowIndex + RowOffset + 1);

                        // Load controls.
                        loader.LoadControl(propertyName, control, null, null);

                        // The list keeps the row's controls in column order for the posBuild
                        // callback.
                        rowControls.Add(control);
                    }

                    // This runs once per row after all of that row's controls are bound. With no
                    // columns, it receives an empty list.
                    posBuild?.Invoke(rowControls);
                }
            }
            finally
            {
                // Runs even when a control constructor, initializer, delegate or loader call
                // throws, so the table is never left in a suspended state.
                tableLayout.ResumeLayout();
            }
        }

        #endregion

        #region Inner Clases

        private class ColumnDefinition
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "TODO: Fix and remove this when possible.")]
            public string Name;

            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "TODO: Fix and remove this when possible.")]
            public Type ControlType;
        }

        private class RowDefinition
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "TODO: Fix and remove this when possible.")]
            public string Name;
        }

        /// <summary>
        /// Maps a (columnIndex, rowIndex) pair of definition indices to the device property name
        /// bound in that cell.
        /// </summary>
        public delegate string GetPropertyName(int columnIndex, int rowIndex);

        #endregion
    }
}
