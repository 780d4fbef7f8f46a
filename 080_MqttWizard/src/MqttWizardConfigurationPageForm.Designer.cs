namespace MqttWizard
{
    partial class MqttWizardConfigurationPageForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox textBoxHostName;
        private System.Windows.Forms.Label labelHostName;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.TextBox textBoxPort;
        private System.Windows.Forms.Button buttonGenerateCode;
        private System.Windows.Forms.Label labelCertificateFile;
        private System.Windows.Forms.TextBox textBoxCertificateFile;
        private System.Windows.Forms.TextBox textBoxClientCertificate;
        private System.Windows.Forms.Label labelClientCertificate;
        private System.Windows.Forms.CheckBox checkBoxTls;
        private System.Windows.Forms.TextBox textBoxClientKey;
        private System.Windows.Forms.Label labelClientKey;
        private System.Windows.Forms.Label labelRtcRemider;
        private System.Windows.Forms.TextBox textBoxKeepAlive;
        private System.Windows.Forms.Label labelKeepAlive;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxUser;
        private System.Windows.Forms.Label labelUser;
        private System.Windows.Forms.Label labelLastWillQos;
        private System.Windows.Forms.TextBox textBoxLastWillTopic;
        private System.Windows.Forms.Label labelLastWillTopic;
        private System.Windows.Forms.CheckBox checkBoxLastWillRetain;
        private System.Windows.Forms.TextBox textBoxClientId;
        private System.Windows.Forms.Label labelClientId;
        private System.Windows.Forms.CheckBox checkCleanSession;
        private System.Windows.Forms.Label labelPublishStatusVariable;
        private System.Windows.Forms.Label labelErrorCodeVariable;
        private System.Windows.Forms.Label labelErrorVariable;
        private System.Windows.Forms.Label labelStateVariable;
        private System.Windows.Forms.Label labelConnectedVariable;
        private System.Windows.Forms.Button buttonTestConnection;
        private System.Windows.Forms.Label labelReceivedMessagesVariable;
        private System.Windows.Forms.Label labelLastTopicVariable;
        private System.Windows.Forms.DataGridView dataGridPublishers;
        private System.Windows.Forms.GroupBox groupBrokerConfiguration;
        private System.Windows.Forms.GroupBox groupDiagnosticVariables;
        private System.Windows.Forms.GroupBox groupPublish;
        private System.Windows.Forms.GroupBox groupSubscribe;
        private System.Windows.Forms.DataGridView dataGridSubscribers;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl mappingConnected;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl mappingReceivedMessages;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl mappingLastTopic;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl mappingPublishStatus;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl mappingErrorCode;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl mappingError;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl mappingState;
        private System.Windows.Forms.ComboBox comboLastWillQos;
        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.FlowLayoutPanel buttonsLayout;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn ColumnPublisherMessageTag;
        private System.Windows.Forms.DataGridViewComboBoxColumn ColumnPublishersQos;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnPublishersRetain;
        private CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn ColumnPublishersEnableTag;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSubscribersTopic;
        private CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn ColumnSubscribersMessageTag;
        private System.Windows.Forms.DataGridViewComboBoxColumn ColumnSubscribersQos;
        private CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn ColumnSubscribersRetainTag;
        private CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn ColumnSubscribersCounterTag;
        private CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn ColumnSubscribersReceivedTopicTag;
        private CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn ColumnSubscribersReceivedQosTag;
        private System.Windows.Forms.Label labelEnable;
        private CodeBaseUI.Controls.SingleLineMappingVariableControl mappingEnable;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MqttWizardConfigurationPageForm));
            this.textBoxHostName = new System.Windows.Forms.TextBox();
            this.labelHostName = new System.Windows.Forms.Label();
            this.labelPort = new System.Windows.Forms.Label();
            this.textBoxPort = new System.Windows.Forms.TextBox();
            this.buttonGenerateCode = new System.Windows.Forms.Button();
            this.labelCertificateFile = new System.Windows.Forms.Label();
            this.textBoxCertificateFile = new System.Windows.Forms.TextBox();
            this.textBoxClientCertificate = new System.Windows.Forms.TextBox();
            this.labelClientCertificate = new System.Windows.Forms.Label();
            this.mappingEnable = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.checkBoxTls = new System.Windows.Forms.CheckBox();
            this.textBoxClientKey = new System.Windows.Forms.TextBox();
            this.labelClientKey = new System.Windows.Forms.Label();
            this.labelRtcRemider = new System.Windows.Forms.Label();
            this.textBoxKeepAlive = new System.Windows.Forms.TextBox();
            this.labelKeepAlive = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.labelUser = new System.Windows.Forms.Label();
            this.labelLastWillQos = new System.Windows.Forms.Label();
            this.textBoxLastWillTopic = new System.Windows.Forms.TextBox();
            this.labelLastWillTopic = new System.Windows.Forms.Label();
            this.checkBoxLastWillRetain = new System.Windows.Forms.CheckBox();
            this.textBoxClientId = new System.Windows.Forms.TextBox();
            this.labelClientId = new System.Windows.Forms.Label();
            this.checkCleanSession = new System.Windows.Forms.CheckBox();
            this.labelEnable = new System.Windows.Forms.Label();
            this.labelPublishStatusVariable = new System.Windows.Forms.Label();
            this.labelErrorCodeVariable = new System.Windows.Forms.Label();
            this.labelErrorVariable = new System.Windows.Forms.Label();
            this.labelStateVariable = new System.Windows.Forms.Label();
            this.labelConnectedVariable = new System.Windows.Forms.Label();
            this.buttonTestConnection = new System.Windows.Forms.Button();
            this.labelReceivedMessagesVariable = new System.Windows.Forms.Label();
            this.labelLastTopicVariable = new System.Windows.Forms.Label();
            this.dataGridPublishers = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPublisherMessageTag = new CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn();
            this.ColumnPublishersQos = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnPublishersRetain = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnPublishersEnableTag = new CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn();
            this.groupBrokerConfiguration = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.comboLastWillQos = new System.Windows.Forms.ComboBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.groupDiagnosticVariables = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.mappingReceivedMessages = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.mappingLastTopic = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.mappingPublishStatus = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.mappingErrorCode = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.mappingError = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.mappingState = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.mappingConnected = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
            this.groupPublish = new System.Windows.Forms.GroupBox();
            this.groupSubscribe = new System.Windows.Forms.GroupBox();
            this.dataGridSubscribers = new System.Windows.Forms.DataGridView();
            this.ColumnSubscribersTopic = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSubscribersMessageTag = new CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn();
            this.ColumnSubscribersQos = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnSubscribersRetainTag = new CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn();
            this.ColumnSubscribersCounterTag = new CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn();
            this.ColumnSubscribersReceivedTopicTag = new CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn();
            this.ColumnSubscribersReceivedQosTag = new CodeBaseUI.Grid.DataGridViewSingleLineMappingVariableColumn();
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.buttonsLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridPublishers)).BeginInit();
            this.groupBrokerConfiguration.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.groupDiagnosticVariables.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.groupPublish.SuspendLayout();
            this.groupSubscribe.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridSubscribers)).BeginInit();
            this.mainLayout.SuspendLayout();
            this.buttonsLayout.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxHostName
            // 
            resources.ApplyResources(this.textBoxHostName, "textBoxHostName");
            this.textBoxHostName.Name = "textBoxHostName";
            this.toolTip1.SetToolTip(this.textBoxHostName, resources.GetString("textBoxHostName.ToolTip"));
            // 
            // labelHostName
            // 
            resources.ApplyResources(this.labelHostName, "labelHostName");
            this.labelHostName.Name = "labelHostName";
            // 
            // labelPort
            // 
            resources.ApplyResources(this.labelPort, "labelPort");
            this.labelPort.Name = "labelPort";
            // 
            // textBoxPort
            // 
            resources.ApplyResources(this.textBoxPort, "textBoxPort");
            this.textBoxPort.Name = "textBoxPort";
            this.toolTip1.SetToolTip(this.textBoxPort, resources.GetString("textBoxPort.ToolTip"));
            this.textBoxPort.TextChanged += new System.EventHandler(this.TextBoxPort_TextChanged);
            // 
            // buttonGenerateCode
            // 
            resources.ApplyResources(this.buttonGenerateCode, "buttonGenerateCode");
            this.buttonGenerateCode.Name = "buttonGenerateCode";
            this.buttonGenerateCode.UseVisualStyleBackColor = true;
            this.buttonGenerateCode.Click += new System.EventHandler(this.ButtonGenerate_Click);
            // 
            // labelCertificateFile
            // 
            resources.ApplyResources(this.labelCertificateFile, "labelCertificateFile");
            this.labelCertificateFile.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.labelCertificateFile.Name = "labelCertificateFile";
            // 
            // textBoxCertificateFile
            // 
            resources.ApplyResources(this.textBoxCertificateFile, "textBoxCertificateFile");
            this.textBoxCertificateFile.Name = "textBoxCertificateFile";
            this.toolTip1.SetToolTip(this.textBoxCertificateFile, resources.GetString("textBoxCertificateFile.ToolTip"));
            // 
            // textBoxClientCertificate
            // 
            resources.ApplyResources(this.textBoxClientCertificate, "textBoxClientCertificate");
            this.textBoxClientCertificate.Name = "textBoxClientCertificate";
            this.toolTip1.SetToolTip(this.textBoxClientCertificate, resources.GetString("textBoxClientCertificate.ToolTip"));
            // 
            // labelClientCertificate
            // 
            resources.ApplyResources(this.labelClientCertificate, "labelClientCertificate");
            this.labelClientCertificate.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.labelClientCertificate.Name = "labelClientCertificate";
            // 
            // mappingEnable
            // 
            resources.ApplyResources(this.mappingEnable, "mappingEnable");
            this.mappingEnable.Name = "mappingEnable";
            this.toolTip1.SetToolTip(this.mappingEnable, resources.GetString("mappingEnable.ToolTip"));
            // 
            // checkBoxTls
            // 
            resources.ApplyResources(this.checkBoxTls, "checkBoxTls");
            this.checkBoxTls.Name = "checkBoxTls";
            this.toolTip1.SetToolTip(this.checkBoxTls, resources.GetString("checkBoxTls.ToolTip"));
            this.checkBoxTls.UseVisualStyleBackColor = true;
            this.checkBoxTls.CheckedChanged += new System.EventHandler(this.CheckBoxTls_CheckedChanged);
            // 
            // textBoxClientKey
            // 
            resources.ApplyResources(this.textBoxClientKey, "textBoxClientKey");
            this.textBoxClientKey.Name = "textBoxClientKey";
            this.toolTip1.SetToolTip(this.textBoxClientKey, resources.GetString("textBoxClientKey.ToolTip"));
            // 
            // labelClientKey
            // 
            resources.ApplyResources(this.labelClientKey, "labelClientKey");
            this.labelClientKey.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.labelClientKey.Name = "labelClientKey";
            // 
            // labelRtcRemider
            // 
            resources.ApplyResources(this.labelRtcRemider, "labelRtcRemider");
            this.labelRtcRemider.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.labelRtcRemider.Name = "labelRtcRemider";
            // 
            // textBoxKeepAlive
            // 
            resources.ApplyResources(this.textBoxKeepAlive, "textBoxKeepAlive");
            this.textBoxKeepAlive.Name = "textBoxKeepAlive";
            this.toolTip1.SetToolTip(this.textBoxKeepAlive, resources.GetString("textBoxKeepAlive.ToolTip"));
            // 
            // labelKeepAlive
            // 
            resources.ApplyResources(this.labelKeepAlive, "labelKeepAlive");
            this.labelKeepAlive.Name = "labelKeepAlive";
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            this.toolTip1.SetToolTip(this.textBoxPassword, resources.GetString("textBoxPassword.ToolTip"));
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // labelPassword
            // 
            resources.ApplyResources(this.labelPassword, "labelPassword");
            this.labelPassword.Name = "labelPassword";
            // 
            // textBoxUser
            // 
            resources.ApplyResources(this.textBoxUser, "textBoxUser");
            this.textBoxUser.Name = "textBoxUser";
            this.toolTip1.SetToolTip(this.textBoxUser, resources.GetString("textBoxUser.ToolTip"));
            // 
            // labelUser
            // 
            resources.ApplyResources(this.labelUser, "labelUser");
            this.labelUser.Name = "labelUser";
            // 
            // labelLastWillQos
            // 
            resources.ApplyResources(this.labelLastWillQos, "labelLastWillQos");
            this.labelLastWillQos.Name = "labelLastWillQos";
            // 
            // textBoxLastWillTopic
            // 
            resources.ApplyResources(this.textBoxLastWillTopic, "textBoxLastWillTopic");
            this.textBoxLastWillTopic.Name = "textBoxLastWillTopic";
            this.toolTip1.SetToolTip(this.textBoxLastWillTopic, resources.GetString("textBoxLastWillTopic.ToolTip"));
            // 
            // labelLastWillTopic
            // 
            resources.ApplyResources(this.labelLastWillTopic, "labelLastWillTopic");
            this.labelLastWillTopic.Name = "labelLastWillTopic";
            // 
            // checkBoxLastWillRetain
            // 
            resources.ApplyResources(this.checkBoxLastWillRetain, "checkBoxLastWillRetain");
            this.checkBoxLastWillRetain.Name = "checkBoxLastWillRetain";
            this.toolTip1.SetToolTip(this.checkBoxLastWillRetain, resources.GetString("checkBoxLastWillRetain.ToolTip"));
            this.checkBoxLastWillRetain.UseVisualStyleBackColor = true;
            // 
            // textBoxClientId
            // 
            resources.ApplyResources(this.textBoxClientId, "textBoxClientId");
            this.textBoxClientId.Name = "textBoxClientId";
            this.toolTip1.SetToolTip(this.textBoxClientId, resources.GetString("textBoxClientId.ToolTip"));
            // 
            // labelClientId
            // 
            resources.ApplyResources(this.labelClientId, "labelClientId");
            this.labelClientId.Name = "labelClientId";
            // 
            // checkCleanSession
            // 
            resources.ApplyResources(this.checkCleanSession, "checkCleanSession");
            this.checkCleanSession.Checked = true;
            this.checkCleanSession.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkCleanSession.Name = "checkCleanSession";
            this.toolTip1.SetToolTip(this.checkCleanSession, resources.GetString("checkCleanSession.ToolTip"));
            this.checkCleanSession.UseVisualStyleBackColor = true;
            // 
            // labelEnable
            // 
            resources.ApplyResources(this.labelEnable, "labelEnable");
            this.labelEnable.Name = "labelEnable";
            // 
            // labelPublishStatusVariable
            // 
            resources.ApplyResources(this.labelPublishStatusVariable, "labelPublishStatusVariable");
            this.labelPublishStatusVariable.Name = "labelPublishStatusVariable";
            // 
            // labelErrorCodeVariable
            // 
            resources.ApplyResources(this.labelErrorCodeVariable, "labelErrorCodeVariable");
            this.labelErrorCodeVariable.Name = "labelErrorCodeVariable";
            // 
            // labelErrorVariable
            // 
            resources.ApplyResources(this.labelErrorVariable, "labelErrorVariable");
            this.labelErrorVariable.Name = "labelErrorVariable";
            // 
            // labelStateVariable
            // 
            resources.ApplyResources(this.labelStateVariable, "labelStateVariable");
            this.labelStateVariable.Name = "labelStateVariable";
            // 
            // labelConnectedVariable
            // 
            resources.ApplyResources(this.labelConnectedVariable, "labelConnectedVariable");
            this.labelConnectedVariable.Name = "labelConnectedVariable";
            // 
            // buttonTestConnection
            // 
            resources.ApplyResources(this.buttonTestConnection, "buttonTestConnection");
            this.buttonTestConnection.Name = "buttonTestConnection";
            this.buttonTestConnection.UseVisualStyleBackColor = true;
            this.buttonTestConnection.Click += new System.EventHandler(this.ButtonTestConnection_Click);
            // 
            // labelReceivedMessagesVariable
            // 
            resources.ApplyResources(this.labelReceivedMessagesVariable, "labelReceivedMessagesVariable");
            this.labelReceivedMessagesVariable.Name = "labelReceivedMessagesVariable";
            // 
            // labelLastTopicVariable
            // 
            resources.ApplyResources(this.labelLastTopicVariable, "labelLastTopicVariable");
            this.labelLastTopicVariable.Name = "labelLastTopicVariable";
            // 
            // dataGridPublishers
            // 
            this.dataGridPublishers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridPublishers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.ColumnPublisherMessageTag,
            this.ColumnPublishersQos,
            this.ColumnPublishersRetain,
            this.ColumnPublishersEnableTag});
            resources.ApplyResources(this.dataGridPublishers, "dataGridPublishers");
            this.dataGridPublishers.Name = "dataGridPublishers";
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // ColumnPublisherMessageTag
            // 
            resources.ApplyResources(this.ColumnPublisherMessageTag, "ColumnPublisherMessageTag");
            this.ColumnPublisherMessageTag.Name = "ColumnPublisherMessageTag";
            this.ColumnPublisherMessageTag.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnPublisherMessageTag.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColumnPublishersQos
            // 
            resources.ApplyResources(this.ColumnPublishersQos, "ColumnPublishersQos");
            this.ColumnPublishersQos.Items.AddRange(new object[] {
            "MQTT_QOS_0",
            "MQTT_QOS_1",
            "MQTT_QOS_2"});
            this.ColumnPublishersQos.Name = "ColumnPublishersQos";
            // 
            // ColumnPublishersRetain
            // 
            resources.ApplyResources(this.ColumnPublishersRetain, "ColumnPublishersRetain");
            this.ColumnPublishersRetain.Name = "ColumnPublishersRetain";
            // 
            // ColumnPublishersEnableTag
            // 
            resources.ApplyResources(this.ColumnPublishersEnableTag, "ColumnPublishersEnableTag");
            this.ColumnPublishersEnableTag.Name = "ColumnPublishersEnableTag";
            // 
            // groupBrokerConfiguration
            // 
            resources.ApplyResources(this.groupBrokerConfiguration, "groupBrokerConfiguration");
            this.groupBrokerConfiguration.Controls.Add(this.tableLayoutPanel4);
            this.groupBrokerConfiguration.Name = "groupBrokerConfiguration";
            this.groupBrokerConfiguration.TabStop = false;
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel5, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.flowLayoutPanel1, 0, 1);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.checkCleanSession, 1, 14);
            this.tableLayoutPanel5.Controls.Add(this.textBoxClientId, 1, 13);
            this.tableLayoutPanel5.Controls.Add(this.comboLastWillQos, 1, 11);
            this.tableLayoutPanel5.Controls.Add(this.checkBoxLastWillRetain, 1, 12);
            this.tableLayoutPanel5.Controls.Add(this.labelPort, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.textBoxLastWillTopic, 1, 10);
            this.tableLayoutPanel5.Controls.Add(this.textBoxPort, 1, 1);
            this.tableLayoutPanel5.Controls.Add(this.textBoxCertificateFile, 1, 3);
            this.tableLayoutPanel5.Controls.Add(this.textBoxHostName, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.textBoxKeepAlive, 1, 9);
            this.tableLayoutPanel5.Controls.Add(this.textBoxClientCertificate, 1, 4);
            this.tableLayoutPanel5.Controls.Add(this.labelCertificateFile, 0, 3);
            this.tableLayoutPanel5.Controls.Add(this.textBoxPassword, 1, 8);
            this.tableLayoutPanel5.Controls.Add(this.textBoxClientKey, 1, 5);
            this.tableLayoutPanel5.Controls.Add(this.textBoxUser, 1, 7);
            this.tableLayoutPanel5.Controls.Add(this.labelLastWillQos, 0, 11);
            this.tableLayoutPanel5.Controls.Add(this.labelClientId, 0, 13);
            this.tableLayoutPanel5.Controls.Add(this.checkBoxTls, 1, 2);
            this.tableLayoutPanel5.Controls.Add(this.labelClientCertificate, 0, 4);
            this.tableLayoutPanel5.Controls.Add(this.labelClientKey, 0, 5);
            this.tableLayoutPanel5.Controls.Add(this.labelRtcRemider, 1, 6);
            this.tableLayoutPanel5.Controls.Add(this.labelUser, 0, 7);
            this.tableLayoutPanel5.Controls.Add(this.labelPassword, 0, 8);
            this.tableLayoutPanel5.Controls.Add(this.labelLastWillTopic, 0, 10);
            this.tableLayoutPanel5.Controls.Add(this.labelKeepAlive, 0, 9);
            this.tableLayoutPanel5.Controls.Add(this.labelHostName, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.labelEnable, 0, 15);
            this.tableLayoutPanel5.Controls.Add(this.mappingEnable, 1, 15);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // comboLastWillQos
            // 
            resources.ApplyResources(this.comboLastWillQos, "comboLastWillQos");
            this.comboLastWillQos.FormattingEnabled = true;
            this.comboLastWillQos.Items.AddRange(new object[] {
            resources.GetString("comboLastWillQos.Items"),
            resources.GetString("comboLastWillQos.Items1"),
            resources.GetString("comboLastWillQos.Items2")});
            this.comboLastWillQos.Name = "comboLastWillQos";
            this.toolTip1.SetToolTip(this.comboLastWillQos, resources.GetString("comboLastWillQos.ToolTip"));
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.buttonTestConnection);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // groupDiagnosticVariables
            // 
            resources.ApplyResources(this.groupDiagnosticVariables, "groupDiagnosticVariables");
            this.groupDiagnosticVariables.Controls.Add(this.tableLayoutPanel6);
            this.groupDiagnosticVariables.Name = "groupDiagnosticVariables";
            this.groupDiagnosticVariables.TabStop = false;
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.labelConnectedVariable, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.mappingReceivedMessages, 1, 6);
            this.tableLayoutPanel6.Controls.Add(this.labelStateVariable, 0, 1);
            this.tableLayoutPanel6.Controls.Add(this.mappingLastTopic, 1, 5);
            this.tableLayoutPanel6.Controls.Add(this.labelErrorVariable, 0, 2);
            this.tableLayoutPanel6.Controls.Add(this.mappingPublishStatus, 1, 4);
            this.tableLayoutPanel6.Controls.Add(this.labelErrorCodeVariable, 0, 3);
            this.tableLayoutPanel6.Controls.Add(this.mappingErrorCode, 1, 3);
            this.tableLayoutPanel6.Controls.Add(this.labelPublishStatusVariable, 0, 4);
            this.tableLayoutPanel6.Controls.Add(this.mappingError, 1, 2);
            this.tableLayoutPanel6.Controls.Add(this.labelLastTopicVariable, 0, 5);
            this.tableLayoutPanel6.Controls.Add(this.mappingState, 1, 1);
            this.tableLayoutPanel6.Controls.Add(this.labelReceivedMessagesVariable, 0, 6);
            this.tableLayoutPanel6.Controls.Add(this.mappingConnected, 1, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // mappingReceivedMessages
            // 
            resources.ApplyResources(this.mappingReceivedMessages, "mappingReceivedMessages");
            this.mappingReceivedMessages.Name = "mappingReceivedMessages";
            this.toolTip1.SetToolTip(this.mappingReceivedMessages, resources.GetString("mappingReceivedMessages.ToolTip"));
            // 
            // mappingLastTopic
            // 
            resources.ApplyResources(this.mappingLastTopic, "mappingLastTopic");
            this.mappingLastTopic.Name = "mappingLastTopic";
            this.toolTip1.SetToolTip(this.mappingLastTopic, resources.GetString("mappingLastTopic.ToolTip"));
            // 
            // mappingPublishStatus
            // 
            resources.ApplyResources(this.mappingPublishStatus, "mappingPublishStatus");
            this.mappingPublishStatus.Name = "mappingPublishStatus";
            this.toolTip1.SetToolTip(this.mappingPublishStatus, resources.GetString("mappingPublishStatus.ToolTip"));
            // 
            // mappingErrorCode
            // 
            resources.ApplyResources(this.mappingErrorCode, "mappingErrorCode");
            this.mappingErrorCode.Name = "mappingErrorCode";
            this.toolTip1.SetToolTip(this.mappingErrorCode, resources.GetString("mappingErrorCode.ToolTip"));
            // 
            // mappingError
            // 
            resources.ApplyResources(this.mappingError, "mappingError");
            this.mappingError.Name = "mappingError";
            this.toolTip1.SetToolTip(this.mappingError, resources.GetString("mappingError.ToolTip"));
            // 
            // mappingState
            // 
            resources.ApplyResources(this.mappingState, "mappingState");
            this.mappingState.Name = "mappingState";
            this.toolTip1.SetToolTip(this.mappingState, resources.GetString("mappingState.ToolTip"));
            // 
            // mappingConnected
            // 
            resources.ApplyResources(this.mappingConnected, "mappingConnected");
            this.mappingConnected.Name = "mappingConnected";
            this.toolTip1.SetToolTip(this.mappingConnected, resources.GetString("mappingConnected.ToolTip"));
            // 
            // groupPublish
            // 
            resources.ApplyResources(this.groupPublish, "groupPublish");
            this.groupPublish.Controls.Add(this.dataGridPublishers);
            this.groupPublish.Name = "groupPublish";
            this.groupPublish.TabStop = false;
            // 
            // groupSubscribe
            // 
            resources.ApplyResources(this.groupSubscribe, "groupSubscribe");
            this.groupSubscribe.Controls.Add(this.dataGridSubscribers);
            this.groupSubscribe.Name = "groupSubscribe";
            this.groupSubscribe.TabStop = false;
            // 
            // dataGridSubscribers
            // 
            this.dataGridSubscribers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridSubscribers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnSubscribersTopic,
            this.ColumnSubscribersMessageTag,
            this.ColumnSubscribersQos,
            this.ColumnSubscribersRetainTag,
            this.ColumnSubscribersCounterTag,
            this.ColumnSubscribersReceivedTopicTag,
            this.ColumnSubscribersReceivedQosTag});
            resources.ApplyResources(this.dataGridSubscribers, "dataGridSubscribers");
            this.dataGridSubscribers.Name = "dataGridSubscribers";
            // 
            // ColumnSubscribersTopic
            // 
            resources.ApplyResources(this.ColumnSubscribersTopic, "ColumnSubscribersTopic");
            this.ColumnSubscribersTopic.Name = "ColumnSubscribersTopic";
            // 
            // ColumnSubscribersMessageTag
            // 
            resources.ApplyResources(this.ColumnSubscribersMessageTag, "ColumnSubscribersMessageTag");
            this.ColumnSubscribersMessageTag.Name = "ColumnSubscribersMessageTag";
            this.ColumnSubscribersMessageTag.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnSubscribersMessageTag.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColumnSubscribersQos
            // 
            resources.ApplyResources(this.ColumnSubscribersQos, "ColumnSubscribersQos");
            this.ColumnSubscribersQos.Items.AddRange(new object[] {
            "MQTT_QOS_0",
            "MQTT_QOS_1",
            "MQTT_QOS_2"});
            this.ColumnSubscribersQos.Name = "ColumnSubscribersQos";
            // 
            // ColumnSubscribersRetainTag
            // 
            resources.ApplyResources(this.ColumnSubscribersRetainTag, "ColumnSubscribersRetainTag");
            this.ColumnSubscribersRetainTag.Name = "ColumnSubscribersRetainTag";
            // 
            // ColumnSubscribersCounterTag
            // 
            resources.ApplyResources(this.ColumnSubscribersCounterTag, "ColumnSubscribersCounterTag");
            this.ColumnSubscribersCounterTag.Name = "ColumnSubscribersCounterTag";
            // 
            // ColumnSubscribersReceivedTopicTag
            // 
            resources.ApplyResources(this.ColumnSubscribersReceivedTopicTag, "ColumnSubscribersReceivedTopicTag");
            this.ColumnSubscribersReceivedTopicTag.Name = "ColumnSubscribersReceivedTopicTag";
            // 
            // ColumnSubscribersReceivedQosTag
            // 
            resources.ApplyResources(this.ColumnSubscribersReceivedQosTag, "ColumnSubscribersReceivedQosTag");
            this.ColumnSubscribersReceivedQosTag.Name = "ColumnSubscribersReceivedQosTag";
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.buttonsLayout, 0, 1);
            this.mainLayout.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.mainLayout.Name = "mainLayout";
            // 
            // buttonsLayout
            // 
            resources.ApplyResources(this.buttonsLayout, "buttonsLayout");
            this.buttonsLayout.Controls.Add(this.buttonGenerateCode);
            this.buttonsLayout.Name = "buttonsLayout";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.groupBrokerConfiguration, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.groupDiagnosticVariables, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.groupPublish, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.groupSubscribe, 0, 1);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // MqttWizardConfigurationPageForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MqttWizardConfigurationPageForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.dataGridPublishers)).EndInit();
            this.groupBrokerConfiguration.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.groupDiagnosticVariables.ResumeLayout(false);
            this.groupDiagnosticVariables.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.groupPublish.ResumeLayout(false);
            this.groupSubscribe.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridSubscribers)).EndInit();
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.buttonsLayout.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
