using System;

namespace PELTELOR.ElreVia.CFCObject
{
	public interface ICFCEditorConfiguration
	{
	}
}
