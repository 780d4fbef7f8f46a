/*
 * Plain data holder for the broker settings entered in the wizard. CodeGenerator reads its
 * properties by reflection, matching template variable names to property names. Most values are
 * stored as strings so they can be written straight into generated text.
 */
using MqttWizard.Properties;

namespace MqttWizard
{
    /// <summary>
    /// Holds the parameters of the MQTT broker required for connection via the LibMqtt functions.
    /// </summary>
    internal class BrokerParameters
    {
        private string lastWillMessageQoS;

        public string HostName { get; set; }

        public string Port { get; set; }

        public bool EnableTLS { get; set; }

        public string CertFilename { get; set; }

        public string ClientCert { get; set; }

        public string ClientKey { get; set; }

        public string User { get; set; }

        public string Pass { get; set; }

        public string KeepAlive { get; set; }

        public string LastWillTopic { get; set; }

        /// <summary>
        /// Reading this property never yields blank text: an unset, null or whitespace value falls
        /// back to the default QoS name from resources.
        /// </summary>
        public string LastWillMessageQoS
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(lastWillMessageQoS))
                {
                    return lastWillMessageQoS;
                }

                return Resources.Shared_DefaultQoSName;
            }

            set
            {
                lastWillMessageQoS = value;
            }
        }

        public bool LastWillRetain { get; set; }

        public string ClientId { get; set; }

        public bool CleanSession { get; set; }

        public string ENABLE { get; set; }
    }
}
