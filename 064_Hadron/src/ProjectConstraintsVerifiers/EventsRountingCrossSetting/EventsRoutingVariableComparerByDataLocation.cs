/*
 * Orders events routing variables by their data locations using DataLocationComparer; the verifier
 * uses it both to sort outputs and to binary-search inputs among them.
 */
using CodeBase.Comparers;
using System.Collections.Generic;

namespace Hadron.ProjectConstraintsVerifiers.EventsRountingCrossSetting
{
    class EventsRoutingVariableComparerByDataLocation : IComparer<EventsRoutingVariable>
    {
        private readonly DataLocationComparer comparer = new DataLocationComparer();

        public int Compare(EventsRoutingVariable x, EventsRoutingVariable y)
        {
            // A null variable passes a null location on to DataLocationComparer.
            var dataLocation1 = x?.DataLocation;
            var dataLocation2 = y?.DataLocation;

            return comparer.Compare(dataLocation1, dataLocation2);
        }

    }
}
