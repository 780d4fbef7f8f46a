// Stands in for the host framework's PasteConflict.
using System;

namespace PELTELOR.ElreVia.ObjectCommands
{
	public class PasteConflict
	{
		public string Name { get; set; }

		public Guid ExistingObjectGuid { get; set; }

		public Guid NewObjectGuid { get; set; }
	}
}
