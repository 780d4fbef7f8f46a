/*
 * Pairs a resolved variable expression with the events routing binding it came from, and exposes
 * the name, data location, area and bit flag that the verifier and the comparer read.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using CodeBase.Expressions;
using Hadron.Bindings;
using System;

namespace Hadron.ProjectConstraintsVerifiers.EventsRountingCrossSetting
{
    class EventsRoutingVariable
    {
        public EventsRoutingVariable(ExpressionResume expressionResume, ICpuEventsRoutingBinding eventsRoutingBinding)
        {
            if (expressionResume == null)
            {
                throw new ArgumentNullException(nameof(expressionResume));
            }

            if (eventsRoutingBinding == null)
            {
                throw new ArgumentNullException(nameof(eventsRoutingBinding));
            }

            ExpressionResume = expressionResume;
            EventsRoutingBinding = eventsRoutingBinding;
        }

        public ExpressionResume ExpressionResume { get; }

        public ICpuEventsRoutingBinding EventsRoutingBinding { get; }

        public string VariableName => ExpressionResume.Text;

        /// <summary>
        /// Area and IsBit both read through this location; the factory only builds instances whose
        /// DataLocation is non-null.
        /// </summary>
        public IDataLocation DataLocation => ExpressionResume.DataLocation;

        public int Area => DataLocation.Area;

        public bool IsBit => DataLocation.IsBitLocation;

        public override string ToString()
        {
            return "Variable: " + VariableName;

        }
    }
}
