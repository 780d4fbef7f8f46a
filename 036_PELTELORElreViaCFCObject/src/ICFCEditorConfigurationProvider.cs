/*
 * Lets an object expose and replace its CFC editor configuration.
 */
using System;

namespace PELTELOR.ElreVia.CFCObject
{
	public interface ICFCEditorConfigurationProvider
	{
		ICFCEditorConfiguration EditorConfiguration { get; set; }
	}
}
