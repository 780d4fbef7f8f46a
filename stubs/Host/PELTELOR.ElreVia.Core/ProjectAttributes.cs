// Stands in for the host framework's ProjectAttributes: the guids of the attributes a project is opened with.
using System;

namespace PELTELOR.ElreVia.Core
{
	public static class ProjectAttributes
	{
		public static readonly Guid Primary = new Guid("{5BB0A1A4-3E6B-4F35-9A4B-7C9E2B3D0A01}");

		public static readonly Guid ProvidesLanguageModel = new Guid("{5BB0A1A4-3E6B-4F35-9A4B-7C9E2B3D0A02}");

		public static readonly Guid ReadOnly = new Guid("{5BB0A1A4-3E6B-4F35-9A4B-7C9E2B3D0A03}");
	}
}
