/*
 * Declares one editor setting, the readable and writable HideNamespaces flag.
 */
using System;

namespace PELTELOR.ElreVia.CFCObject
{
	public interface ICFCEditorConfiguration
	{
		bool HideNamespaces { get; set; }
	}
}
