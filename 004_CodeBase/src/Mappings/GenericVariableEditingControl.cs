namespace CodeBase.Mappings
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.IECTextEditor;

    /// <summary>
    /// The editing control for variable inputs.
    /// </summary>
    public class GenericVariableEditingControl : Panel, IDataGridViewEditingControl
    {
        /// <summary>
        /// Represents the method that will handle the OnButtonClick event.
        /// </summary>
        public event EventHandler OnButtonClickHandler;

        /// <summary>
        /// Gets or sets the single line editor.
        /// </summary>
        public ISingleLineIECTextEditor3 SingleLineIECTextEditor3 { get; set; }

        /// <summary>
        /// Gets or sets the zero-based row number in the parent <see cref="System.Windows.Forms.DataGridView"/> for the data cell that is being edited.
        /// </summary>
        public int EditingControlRowIndex { get; set; }

        /// <summary>
        /// Gets the formatted value of the <see cref="System.Windows.Forms.DataGridView"/> cell that is being edited.
        /// </summary>
        public object EditingControlFormattedValue
        {
            get
            {
                return this.Value;
            }

            set
            {
                // Any value that is not a string, null included, is stored as an empty string.
                this.Value = value as string ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets the Text field because we use a mask.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Returns true.
        /// </summary>
        public bool RepositionEditingControlOnValueChange
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets encapsulating the <see cref="System.Windows.Forms.DataGridView"/> control that this editing control is used in.
        /// </summary>
        public DataGridView EditingControlDataGridView { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the value of the editing control has changed in a way that would change the dimensions or appearance of the cell that contains the editing control.
        /// </summary>
        public bool EditingControlValueChanged { get; set; }

        /// <summary>
        /// Gets or sets the cursor used when the mouse pointer is over the <see cref="P:System.Windows.Forms.DataGridView.EditingPanel"/> but not over the editing control.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "SA1100:DoNotPrefixCallsWithBaseUnlessLocalImplementationExists", Justification = "The call to the base.Cursor property must call the base class in order to ensure the correct behavior.")]
        public Cursor EditingPanelCursor
        {
            get
            {
                // base.Cursor is the panel's own cursor, which the grid shows over the editing
                // panel.
                return base.Cursor;
            }
        }

        /// <inheritdoc/>
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.EditingControlFormattedValue;
        }

        /// <inheritdoc/>
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Do nothing.
        }

        /// <inheritdoc/>
        public bool EditingControlWantsInputKey(System.Windows.Forms.Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Let the DataGridView-inputhandling handle tab and return
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Tab:
                case Keys.Return:
                    {
                        // Returning false lets the grid handle Tab and Enter itself, so it can
                        // move to the next cell or commit.
                        return false;
                    }

                // Navigation keys stay in the editing control
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageDown:
                case Keys.PageUp:
                    {
                        // The editor keeps navigation keys, so the caret moves in the text instead
                        // of the grid changing cells.
                        return true;
                    }
            }

            // For all other keys the control takes the key only when the grid does not want it.
            return !dataGridViewWantsInputKey;
        }

        /// <summary>
        /// Callback for the button-click
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        public virtual void OnButtonClick(object sender, EventArgs e)
        {
            if (this.OnButtonClickHandler != null)
            {
                this.OnButtonClickHandler(sender, e);
            }
        }

        /// <summary>
        /// Sets the IntelliSense callback.
        /// </summary>
        public virtual void SetIntelliSenseItemsCallback()
        {
        }

        /// <summary>
        /// Text changed, commit to datagridview
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public void OnTextChanged(object sender, EventArgs e)
        {
            if (this.SingleLineIECTextEditor3 != null)
            {
                this.Value = this.SingleLineIECTextEditor3.Text;
                // Every text change is written straight to the grid's current cell.
                // EditingControlDataGridView and its CurrentCell must be set by then.
                this.EditingControlDataGridView.CurrentCell.Value = this.Value;
            }
        }

        /// <summary>
        /// Called by the DataGridView when the editing control is actually added to the DataGridView.
        /// </summary>
        /// <param name="selectAll">Select or not.</param>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (this.InvokeRequired)
            {
                // Calls from other threads are moved to the UI thread. The return stops the body
                // from running a second time on the calling thread.
                this.Invoke(new MethodInvoker(() => this.PrepareEditingControlForEdit(selectAll)));
                return;
            }

            IInputAssistantCategory category = ComponentManager.Singleton.CreateInstance<IInputAssistantCategory>(CodeBase.Guids.ObjectGuids.WatchVariablesIntellisenseCategoryGuid);

            this.SingleLineIECTextEditor3 = ComponentManager.Singleton.CreateInstance<ISingleLineIECTextEditor3>(CodeBase.Guids.ObjectGuids.SingleLineIECTextEditorGuid);

            // If either component cannot be created, the control is left with no child controls.
            if (category != null && this.SingleLineIECTextEditor3 != null)
            {
                this.Dock = DockStyle.Fill;
                this.Margin = new Padding(0);
                // The control moves to the origin and keeps its current size.
                this.Bounds = new Rectangle(new Point(0, 0), new Size(this.Bounds.Width, this.Bounds.Height));

                this.Parent.Margin = new Padding(0);
                this.Tag = this.SingleLineIECTextEditor3;

                Button buttonVarListEditor = new Button();
                buttonVarListEditor.FlatStyle = FlatStyle.System;
                buttonVarListEditor.Text = "...";
                // The button is 24 pixels wide, the full height, and is placed against the right
                // edge.
                buttonVarListEditor.Size = new Size(24, this.Bounds.Height);
                buttonVarListEditor.Anchor = AnchorStyles.Right;

                // The button has an height of at least 20 pixel but textbox is shorter
                buttonVarListEditor.Location = new Point(this.Bounds.Width - buttonVarListEditor.Size.Width, 0);
                buttonVarListEditor.Font = this.Font;
                buttonVarListEditor.Click += new EventHandler(this.OnButtonClick);
                buttonVarListEditor.Tag = this.SingleLineIECTextEditor3;

                this.SingleLineIECTextEditor3.InputAssistantCategories = new IInputAssistantCategory[] { category };

                // The textbox is shorter than the ht of the button (i.e. at least 20)
                this.SingleLineIECTextEditor3.Bounds = new Rectangle(0, 3, this.Bounds.Width - buttonVarListEditor.Bounds.Width, this.Bounds.Height);
                this.SingleLineIECTextEditor3.Font = buttonVarListEditor.Font;

                // This is called after the editor exists, so derived classes can install their
                // IntelliSense callback on it.
                this.SetIntelliSenseItemsCallback();

                this.SingleLineIECTextEditor3.Text = this.Value == null
                    ? string.Empty
                    : this.Value;

                // Pass events of textbox via
                this.SingleLineIECTextEditor3.TextChanged += new EventHandler(this.OnTextChanged);

                this.SingleLineIECTextEditor3.Control.Dock = DockStyle.Fill;

                // Cursor always at the end of textbox
                this.SingleLineIECTextEditor3.Select(this.SingleLineIECTextEditor3.Text.Length, 0);

                // Clearing first keeps a repeat preparation from stacking extra buttons and
                // editors.
                this.Controls.Clear();
                this.Controls.Add(buttonVarListEditor);
                this.Controls.Add(this.SingleLineIECTextEditor3.Control);

                // Index 1 is the editor's control, because it was added after the button.
                this.Controls[1].Focus();

                // Marking the cell dirty makes the grid treat it as edited and commit the value.
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
        }

        /// <inheritdoc/>
        [SuppressMessage("Microsoft.Globalization", "CA1308: Normalize strings to uppercase", Justification = "The method is necessary to make the correct casing of the typed character.")]
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // New input?
            if (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z)
            {
                // For an empty cell the letter is sent again, upper case only with Shift alone
                // held. For example, Shift+A sends "A" and plain A sends "a". Caps Lock is not
                // taken into account.
                if (string.IsNullOrEmpty(this.Value))
                {
                    // Supply clean input
                    SendKeys.Send((e.Shift && !e.Alt && !e.Control)
                        ? e.KeyCode.ToString().ToUpperInvariant()
                        : e.KeyCode.ToString().ToLowerInvariant());
                }
                else
                {
                    // Clean input already available, give handling to keyhandling of control.
                    base.OnKeyDown(e);
                }
            }
            else
            {
                // No text input, give handling to keyhandling of control.
                base.OnKeyDown(e);
            }
        }
    }
}
