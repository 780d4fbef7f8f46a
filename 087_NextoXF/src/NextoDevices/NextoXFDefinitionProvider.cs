/*
 * Supplies the one set definition for this family, built at most once per provider instance. It
 * joins the tag, the match criteria, accesses bound to those same criteria, and a service created
 * from the target/CPU pairs.
 */
namespace NextoXF.NextoDevices
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;
	using NextoSet;

	[TypeGuid("{3789483D-B95C-4586-9E38-E592D4A8C05A}")]
	public class NextoXFDefinitionProvider : INextoSetDefinitionProvider
	{
		public IEnumerable<INextoSetDefinition> GetDefinitions() => lazyDefinitions.Value;

		private static INextoSetDefinition[] CreateSetDefinition()
		{
			var tag = new NextoXFTag();
			var criteria = new NextoXFSetMatchCriteria();
			var access = new NextoXFSetAccesses(criteria);
			var service = NextoXF.AP.Deps.NextoSetFactory.CreateService(NextoXfTargetCpus.Pairs);
			var set = NextoXF.AP.Deps.NextoSetFactory.CreateDefinition(tag, criteria, access, service);
			return new[] {set};
		}

		/// <summary>
		/// Lazy defers CreateSetDefinition, which needs AP's injected factory, until GetDefinitions
		/// is first called.
		/// </summary>
		private readonly Lazy<INextoSetDefinition[]> lazyDefinitions = new Lazy<INextoSetDefinition[]>(CreateSetDefinition);
	}
}
