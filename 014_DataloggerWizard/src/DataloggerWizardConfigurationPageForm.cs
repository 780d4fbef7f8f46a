/*
 * Collects the datalogger settings a user enters in a modal dialog and turns them into one
 * DataloggerParameters object. The Generate button closes the dialog with OK. The caller then
 * reads DataloggerParameters, which builds configuration, diagnostics and input-row objects from
 * the current control values each time it is read. Picking a log mode enables or grays out the
 * trigger fields, depending on whether the mode text is TRIGGER_MODE.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CodeBaseUI;
using CodeBaseUI.Controls;

namespace DataloggerWizard
{
    public partial class DataloggerWizardConfigurationPageForm : Form
    {
        public DataloggerWizardConfigurationPageForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each read builds a new object graph from the controls, so edits made after an earlier
        /// read do not show up in that earlier result.
        /// </summary>
        public DataloggerParameters DataloggerParameters => new DataloggerParameters()
        {
            ConfigurationParameters = this.ConfigurationParameters,
            DiagnosticsParameters = this.DiagnosticsParameters,
            InputsParameters = this.InputParameters
        };

        /// <summary>
        /// Numeric settings such as record counts, number of files and record interval are passed
        /// on as raw text with no parsing or validation. The combo box values are their displayed
        /// text.
        /// </summary>
        private ConfigurationParameters ConfigurationParameters 
        {
            get
            {
                return new ConfigurationParameters()
                {
                    FileName = textBoxFileName.Text,
                    StorageMode = comboBoxStorageMode.Text,
                    FileRecords = textBoxFileRecords.Text,
                    NumberOfFiles = textBoxNumberFiles.Text,
                    LogMode = comboBoxLogMode.Text,
                    Circular = checkBoxCircular.Checked,
                    TriggerBefore = textBoxTriggerBefore.Text,
                    TriggerAfter = textBoxTriggerAfter.Text,
                    Trigger = singleLineMappingTriggerTag.Text,
                    RecInterval = textBoxRecordInterval.Text,
                    CommaDelimiter = checkBoxCommaDelimiter.Checked,
                    ENABLE = singleLineMappingEnable.Text
                };
            }
        }

        private DiagnosticsParameters DiagnosticsParameters
        {
            get
            {
                return new DiagnosticsParameters()
                {
                    Done = singleLineMappingDone.Text,
                    Busy = singleLineMappingBusy.Text,
                    Error = singleLineMappingError.Text,
                    Status = singleLineMappingStatus.Text,
                    CurrentRecord = singleLineMappingCurrentRecord.Text,
                    MissedTriggers = singleLineMappingMissedTriggers.Text
                };
            }
        }

        /// <summary>
        /// Produces one entry per grid row, in row order. A null cell becomes an empty string
        /// rather than null.
        /// </summary>
        private List<InputParameters> InputParameters
        {
            get
            {
                List<InputParameters> inputsList = new List<InputParameters>();
                foreach (DataGridViewRow row in dataGridViewInputs.Rows)
                {
                    InputParameters inputsParameters = new InputParameters()
                    {
                        Header = row.Cells[0].Value?.ToString() ?? string.Empty,
                        InputTag = row.Cells[1].Value?.ToString() ?? string.Empty,
                    };
                    inputsList.Add(inputsParameters);
                }

                // Drops the final row, which under the grid's default add-row setting is the blank
                // new-row placeholder. This assumes the grid always holds at least one row. For
                // example, two filled rows plus the placeholder give three entries, and two are
                // returned.
                inputsList.RemoveAt(inputsList.Count - 1);
                return inputsList;
            }
        }

        private void ButtonGenerate_Click(object sender, EventArgs e)
        {
            // Returning OK tells the code that showed the dialog that it should read
            // DataloggerParameters.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ComboBoxLogMode_SelectedValueChanged(object sender, EventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                // The comparison ignores case, so "trigger_mode" also enables the trigger fields.
                // Any other text, including an empty selection, disables them.
                if (string.Equals(comboBox.Text, "TRIGGER_MODE", StringComparison.OrdinalIgnoreCase))
                {
                    // The labels are recolored along with their controls because the designer
                    // starts the three trigger labels in the gray ControlDark color.
                    textBoxTriggerAfter.Enabled = true;
                    labelTriggerAfter.ForeColor = SystemColors.ControlText;
                    textBoxTriggerBefore.Enabled = true;
                    labelTriggerBefore.ForeColor = SystemColors.ControlText;
                    singleLineMappingTriggerTag.Enabled = true;
                    labelTriggerTag.ForeColor = SystemColors.ControlText;
                }
                else
                {
                    textBoxTriggerAfter.Enabled = false;
                    labelTriggerAfter.ForeColor = SystemColors.ControlDark;
                    textBoxTriggerBefore.Enabled = false;
                    labelTriggerBefore.ForeColor = SystemColors.ControlDark;
                    singleLineMappingTriggerTag.Enabled = false;
                    labelTriggerTag.ForeColor = SystemColors.ControlDark;
                }
            }
        }
    }
}
