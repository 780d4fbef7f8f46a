/*
 * Builds the definitions only once, on the first GetDefinitions call, by handing one fresh builder
 * to every injected initializer. The resulting array is kept for all later calls.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;

using NextoSet;

namespace NextoVickie {
	[TypeGuid("{CCB989E9-9A90-4FD8-864D-23E2F9CC500B}")]
	public class VickieSetDefinitionProvider : INextoSetDefinitionProvider {
		private readonly Lazy<INextoSetDefinition[]> lazyDefinitions = new(CreateVickieSetDefinitions);

		public IEnumerable<INextoSetDefinition> GetDefinitions() {
			return lazyDefinitions.Value;
		}

		private static INextoSetDefinition[] CreateVickieSetDefinitions() {
			var builder = new VickieSetDefinitionBuilder();

			// Definitions appear in the order the provider yields the initializers.
			foreach (var initializer in AP.Deps.TryCreateVickieInitializers()) {
				initializer.Initialize(builder); }

			return builder.GetDefinitions();
		}
	}
}
