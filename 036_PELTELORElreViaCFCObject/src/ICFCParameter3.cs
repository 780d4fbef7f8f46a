/*
 * Extends ICFCParameter2 with a readable and writable NamespaceLibrary string.
 */
using System;

namespace PELTELOR.ElreVia.CFCObject
{
	public interface ICFCParameter3 : ICFCParameter2
	{
		string NamespaceLibrary { get; set; }
	}
}
