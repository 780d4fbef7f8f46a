/*
 * Collects MQTT broker settings, diagnostic variable mappings and publisher/subscriber rows in one
 * dialog, and gives them back as a single MqttParameters object. The Generate button closes the
 * form with an OK result, after which MqttParameters can be read; each read rebuilds the object
 * from the current control values. Ticking TLS swaps the default port and toggles the certificate
 * fields. The port box is reduced to digits on every text change. Test Connection passes host and
 * port to ConnectionTester and reports the outcome in a message box.
 */
using CodeBaseUI.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace MqttWizard
{
    public partial class MqttWizardConfigurationPageForm : Form
    {
        public MqttWizardConfigurationPageForm()
        {
            // Creates and wires every control; the property getters below read those controls, so
            // they depend on this having run.
            InitializeComponent();
        }

        internal MqttParameters MqttParameters
        {
            get
            {
                // Nothing is cached: each access builds a new object, so it reflects whatever the
                // controls hold at that moment.
                return new MqttParameters
                {
                    BrokerParameters = BrokerParameters,
                    DiagnosticsParameters = DiagnosticsParameters,
                    PublishersParameters = PublishersParameters,
                    SubscribersParameters = SubscriberParameters
                };
            }
        }

        private List<PublisherParameters> PublishersParameters
        {
            get
            {
                List<PublisherParameters> mqttParameters = new List<PublisherParameters>();
                // Cell indices follow the designer's column order: 0 topic, 1 message tag, 2 QoS,
                // 3 retain check box, 4 enable tag. Reordering columns in the designer silently
                // changes this mapping.
                foreach (DataGridViewRow row in dataGridPublishers.Rows)
                {
                    // Empty cells become empty strings. Retain is true only when the cell holds
                    // boolean true, so an untouched check box gives false.
                    PublisherParameters publisherParameters = new PublisherParameters
                    {
                        PublishTopic = row.Cells[0].Value?.ToString() ?? string.Empty,
                        MessageTag = row.Cells[1].Value?.ToString() ?? string.Empty,
                        PublishMessageQoS = row.Cells[2].Value?.ToString() ?? string.Empty,
                        PublishRetain = row.Cells[3].Value?.Equals(true) ?? false,
                        EnablePublish = row.Cells[4].Value?.ToString() ?? string.Empty
                    };
                    mqttParameters.Add(publisherParameters);
                }
                // Drops the final row, which is taken to be the grid's blank entry row for adding
                // new items. For example, two filled rows plus the blank one yield two publishers.
                mqttParameters.RemoveAt(mqttParameters.Count - 1);
                return mqttParameters;
            }
        }

        private List<SubscriberParameters> SubscriberParameters
        {
            get
            {
                List<SubscriberParameters> mqttParameters = new List<SubscriberParameters>();
                // Same pattern as the publishers: indices 0 to 6 follow the designer's subscriber
                // column order, and empty cells become empty strings.
                foreach (DataGridViewRow row in dataGridSubscribers.Rows)
                {
                    SubscriberParameters subscriberParameters = new SubscriberParameters
                    {
                        SubscribeTopic = row.Cells[0].Value?.ToString() ?? string.Empty,
                        MessageTag = row.Cells[1].Value?.ToString() ?? string.Empty,
                        SubscribeQoS = row.Cells[2].Value?.ToString() ?? string.Empty,
                        ReceivedRetain = row.Cells[3].Value?.ToString() ?? string.Empty,
                        MessageCounter = row.Cells[4].Value?.ToString() ?? string.Empty,
                        ReceivedTopic = row.Cells[5].Value?.ToString() ?? string.Empty,
                        ReceivedMessageQoS = row.Cells[6].Value?.ToString() ?? string.Empty
                    };
                    mqttParameters.Add(subscriberParameters);
                }
                // Drops the trailing blank entry row, as with the publishers.
                mqttParameters.RemoveAt(mqttParameters.Count - 1);
                return mqttParameters;
            }
        }

        private DiagnosticsParameters DiagnosticsParameters
        {
            get
            {
                // Copies the Text of each mapping control as-is, with no check that a variable was
                // chosen.
                return new DiagnosticsParameters
                {
                    CONNECTED = mappingConnected.Text,
                    STATE = mappingState.Text,
                    ERROR = mappingError.Text,
                    ERROR_CODE = mappingErrorCode.Text,
                    PUBLISH_STATUS = mappingPublishStatus.Text,
                    LAST_TOPIC= mappingLastTopic.Text,
                    RECEIVED_MESSAGES = mappingReceivedMessages.Text
                };
            }
        }

        private BrokerParameters BrokerParameters
        {
            get
            {
                // Port and keep-alive are passed as raw text, and QoS as the combo text; none of
                // them is parsed or checked here.
                return new BrokerParameters
                {
                    HostName = textBoxHostName.Text,
                    Port = textBoxPort.Text,
                    EnableTLS = checkBoxTls.Checked,
                    CertFilename = textBoxCertificateFile.Text,
                    ClientCert = textBoxClientCertificate.Text,
                    ClientKey = textBoxClientKey.Text,
                    User = textBoxUser.Text,
                    Pass = textBoxPassword.Text,
                    KeepAlive = textBoxKeepAlive.Text,
                    LastWillTopic = textBoxLastWillTopic.Text,
                    LastWillMessageQoS = comboLastWillQos.Text,
                    LastWillRetain = checkBoxLastWillRetain.Checked,
                    ClientId = textBoxClientId.Text,
                    CleanSession = checkCleanSession.Checked,
                    ENABLE = mappingEnable.Text
                };
            }
        }

        private void ButtonGenerate_Click(object sender, EventArgs e)
        {
            // Setting DialogResult before closing makes the form report OK to code that shows it
            // modally.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void ButtonTestConnection_Click(object sender, EventArgs e)
        {
            // Checks for a blank host or port before the conversion below, so empty input shows a
            // message instead of throwing.
            if (string.IsNullOrWhiteSpace(textBoxHostName.Text) || string.IsNullOrWhiteSpace(textBoxPort.Text))
            {
                MessageBox.Show(Properties.Resources.MqttWizardConfiguration_HostOrPortInvalid, Properties.Resources.MqttWizardConfiguration_ConnectionTest);
                return;
            }
            // The port box holds digits only, but a value too large for int, such as 99999999999,
            // makes Convert throw OverflowException.
            int port = Convert.ToInt32(textBoxPort.Text, CultureInfo.InvariantCulture);
            if (ConnectionTester.TestConnection(textBoxHostName.Text, port))
            {
                MessageBox.Show(Properties.Resources.MqttWizardConfiguration_HostFound, Properties.Resources.MqttWizardConfiguration_ConnectionTest);
            }
            else
            {
                MessageBox.Show(Properties.Resources.MqttWizardConfiguration_NotPossibleConnectToHost, Properties.Resources.MqttWizardConfiguration_ConnectionTest);
            }
        }

        private void CheckBoxTls_CheckedChanged(object sender, EventArgs e)
        {
            // Writing textBoxPort.Text below raises TextBoxPort_TextChanged, which leaves these
            // digit-only defaults unchanged.
            if (checkBoxTls.Checked)
            {
                // SET DEFAULT PORT FOR TLS
                textBoxPort.Text = "8883";

                // ENABLE CERTIFICATE CONTROLS
                labelCertificateFile.ForeColor = SystemColors.ControlText;
                labelClientCertificate.ForeColor = SystemColors.ControlText;
                labelClientKey.ForeColor = SystemColors.ControlText;
                labelRtcRemider.ForeColor = SystemColors.ControlText;
                textBoxCertificateFile.Enabled = true;
                textBoxClientCertificate.Enabled = true;
                textBoxClientKey.Enabled = true;

                // DISABLE BUTTON
                buttonTestConnection.Enabled = false;

            }
            else
            {
                // SET DEFAULT PORT WITHOUT TLS
                textBoxPort.Text = "1883";

                // DISABLE CERTIFICATE CONTROLS
                labelCertificateFile.ForeColor = SystemColors.ControlDark;
                labelClientCertificate.ForeColor = SystemColors.ControlDark;
                labelClientKey.ForeColor = SystemColors.ControlDark;
                labelRtcRemider.ForeColor = SystemColors.ControlDark;
                textBoxCertificateFile.Enabled = false;
                textBoxClientCertificate.Enabled = false;
                textBoxClientKey.Enabled = false;

                // ENABLE BUTTON
                buttonTestConnection.Enabled = true;
            }
        }

        // Prevent pasting non-numeric characters in Port text box
        private void TextBoxPort_TextChanged(object sender, EventArgs e)
        {
            // Returning early on empty text lets the user clear the box completely.
            if (string.IsNullOrEmpty(textBoxPort.Text))
            {
                return;
            }

            // Remove all non-numeric characters from the Port text.
            string numericText = string.Empty;
            // Keeps only digit characters. For example, pasting "18a83" produces "1883".
            foreach (char c in textBoxPort.Text)
            {
                if (char.IsDigit(c))
                {
                    numericText += c;
                }
            }

            // If the Port text has non-numeric characters, update the Port text with only numeric characters.
            if (numericText != textBoxPort.Text)
            {
                // Assigning Text raises this handler again; the second pass finds only digits and
                // makes no change, which ends the re-entry.
                textBoxPort.Text = numericText;
                // Puts the caret at the end, because replacing the text would otherwise leave it
                // at the start.
                textBoxPort.SelectionStart = numericText.Length;
            }
        }
    }
}
