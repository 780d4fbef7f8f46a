namespace MqttWizard
{
    /// <summary>
    /// Holds the parameters, which are responsible for binding the factory variables to the passed in tags.
    /// </summary>
    internal class DiagnosticsParameters
    {
        public string CONNECTED { get; set; }

        public string STATE { get; set; }

        public string ERROR { get; set; }

        public string ERROR_CODE { get; set; }

        public string PUBLISH_STATUS { get; set; }

        public string LAST_TOPIC { get; set; }

        /// <summary>
        /// When set, this replaces the diagnostics array name in the received-message assignments.
        /// </summary>
        public string RECEIVED_MESSAGES { get; set; }
    }
}
