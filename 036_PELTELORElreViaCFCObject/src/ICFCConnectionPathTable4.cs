using System;

namespace PELTELOR.ElreVia.CFCObject
{
	public interface ICFCConnectionPathTable4 : ICFCConnectionPathTable3
	{
	}
}
