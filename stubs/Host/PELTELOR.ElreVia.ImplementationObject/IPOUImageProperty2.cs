// Stands in for the host framework's IPOUImageProperty2.
using System;

namespace PELTELOR.ElreVia.ImplementationObject
{
	public interface IPOUImageProperty2 : IPOUImageProperty
	{
		System.Drawing.Image RenderedImage { get; }
	}
}
