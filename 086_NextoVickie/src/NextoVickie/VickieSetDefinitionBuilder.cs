/*
 * Collects set definitions one bus device at a time. Each Add builds match criteria and tree
 * accesses for its pairs, asks the shared set factory for a service and a definition, and stores
 * the result. GetDefinitions returns a copy of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NextoSet;

namespace NextoVickie {
	internal class VickieSetDefinitionBuilder : IVickieSetDefinitionBuilder {
		private readonly List<INextoSetDefinition> definitions = new();


		public void Add(string busDeviceId, INextoTag tag, IEnumerable<TargetCpuPair> vickieDevices) {
			// Rejects other tag kinds before anything is built or stored.
			if (tag is not INextoVickieTag) {
				throw new InvalidOperationException("All tags must be INextoVickieTag."); }

			// Materializes a lazy sequence once, so the criteria and the factory service see the
			// same pairs rather than rerunning the query.
			if (vickieDevices is not IList<TargetCpuPair>) {
				vickieDevices = vickieDevices.ToArray(); }


			var matchCriteria = new VickieSetMatchCriteria(busDeviceId, vickieDevices);
			var accesses = new VickieSetAccesses(matchCriteria);
			var service = AP.Deps.NextoSetFactory.CreateService(vickieDevices);
			var definition = AP.Deps.NextoSetFactory.CreateDefinition(tag, matchCriteria, accesses, service);

			definitions.Add(definition);
		}

		public INextoSetDefinition[] GetDefinitions() {
			return definitions.ToArray();
		}
	}
}
