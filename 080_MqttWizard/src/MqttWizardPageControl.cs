/*
 * A wizard page whose name box supplies both the object's name control and a program declaration
 * built from that name.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

namespace MqttWizard
{
    public partial class MqttWizardPageControl : UserControl
    {
        public MqttWizardPageControl()
        {
            InitializeComponent();
        }

        public Control ObjectNameControl
        {
            get { return this.textBoxName; }
        }
        public Control WizardPage
        {
            get { return this; }
        }
        public string InterfaceText
        {
            // For the name "Main" this gives "PROGRAM Main", then an empty VAR and END_VAR, each
            // line ending in "\n".
            get { return String.Format(CultureInfo.InvariantCulture, "PROGRAM {0}\nVAR\nEND_VAR\n", textBoxName.Text); }

        }
    }
}
