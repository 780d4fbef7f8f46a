// Stands in for the host framework's FileSaveCommand: the File > Save command; the file commands ask for its permission by its type guid.
using System;

namespace PELTELOR.ElreVia.Commands
{
	public static class FileSaveCommand
	{
		public static readonly Guid TypeGuid = new Guid("{E2B2A4B4-7D1A-4B43-9C5E-3B8F0F6C1D01}");
	}
}
