using System;

namespace PELTELOR.ElreVia.CFCObject
{
	public interface ICFCProperty
	{
		bool? UseExplicitExecutionOrder { get; set; }
	}
}
