/*
 * Builds an EventsRoutingVariable from either the input or the output variable name of a binding,
 * as chosen at construction, resolving that name through an expression resume factory.
 */
using CodeBase.Expressions;
using Hadron.Bindings;
using System;

namespace Hadron.ProjectConstraintsVerifiers.EventsRountingCrossSetting
{
    class EventsRoutingVariableFactory
    {
        private readonly bool isInput;
        private readonly IExpressionResumeFactory factory;

        public EventsRoutingVariableFactory(bool isInput, IExpressionResumeFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            this.isInput = isInput;
            this.factory = factory;
        }

        public EventsRoutingVariable Create(ICpuEventsRoutingBinding eventsRoutingBinding)
        {
            if (eventsRoutingBinding == null)
            {
                throw new ArgumentNullException(nameof(eventsRoutingBinding));
            }

            var variableName = isInput ? eventsRoutingBinding.InputVariableName : eventsRoutingBinding.OutputVariableName;

            var expressionResume = factory.GetExpression(variableName);

            // A name that does not resolve, or resolves without a data location, yields null
            // instead of a variable, because the comparison needs a location; callers must filter
            // these nulls out.
            if (expressionResume?.DataLocation == null)
            {
                return null;
            }

            return new EventsRoutingVariable(expressionResume, eventsRoutingBinding);
        }
    }
}
