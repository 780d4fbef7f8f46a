/*
 * Adds a nullable UseExplicitExecutionOrder to an object property, so it can hold true, false or
 * no value.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
	public interface ICFCProperty : IObjectProperty
	{
		bool? UseExplicitExecutionOrder { get; set; }
	}
}
