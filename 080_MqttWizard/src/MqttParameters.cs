using System.Collections.Generic;

namespace MqttWizard
{
    /// <summary>
    /// Holds all the parameters for generating the mqtt declaration and implementation code.
    /// </summary>
    internal class MqttParameters
    {
        public int PublishersCount => this.PublishersParameters.Count;

        public int SubscribersCount => this.SubscribersParameters.Count;

        /// <summary>
        /// The lists start empty, so the counts are zero rather than throwing when nothing is
        /// configured.
        /// </summary>
        internal List<PublisherParameters> PublishersParameters { get; set; } = new List<PublisherParameters>();

        internal List<SubscriberParameters> SubscribersParameters { get; set; } = new List<SubscriberParameters>();

        /// <summary>
        /// Not initialised; the generator assumes it is set before any code is generated.
        /// </summary>
        internal BrokerParameters BrokerParameters { get; set; }

        internal DiagnosticsParameters DiagnosticsParameters { get; set; }
    }
}
